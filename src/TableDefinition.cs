/*
 * Parses an XML database definition into Table and Column objects. LoadXml walks the children of
 * the first Tables element, making one Table per child and one Column per grandchild from the
 * name, pk, nullable, type, multi and readonly attributes and the element's text. It then fills
 * TableNames in the same order as TableList. Callers such as DbDataEditController index TableList
 * by position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// テーブル定義エンティティクラス。
/// </summary>
public class TableDefinition : MonoBehaviour
{
	#region テーブルリストプロパティ
	/// <summary>
	/// テーブルリストを取得または設定します。
	/// </summary>
	public List<Table> TableList { get; set; }
	#endregion

	#region テーブル名プロパティ
	/// <summary>
	/// テーブル名を取得または設定します。
	/// </summary>
	public string[] TableNames { get; set; }
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public TableDefinition ()
	{
		// Keeps TableList non-null before LoadXml runs.
		this.TableList = new List<Table>();
	}
	#endregion

	#region XML読込処理
	/// <summary>
	/// XMLを読み込みます。
	/// </summary>
	/// <param name="xmlDoc">XMLドキュメント</param>
	public void LoadXml(XmlDocument xmlDoc)
	{
		// Each call replaces the previous list, so loading twice does not append. Only the first
		// Tables element is read, and child nodes at both levels are cast to XmlElement, so an XML
		// comment among them throws.
		this.TableList = new List<Table>();

		// テーブル部分の解析
		foreach (XmlElement tableElement in xmlDoc.GetElementsByTagName("Tables")[0].ChildNodes)
		{
			// 新規テーブル（エンティティ）
			Table table = new Table();

			// テーブル名
			table.Name = tableElement.Attributes["name"].Value;

			// フィールド部分の解析
			foreach (XmlElement columnElement in tableElement.ChildNodes)
			{
				// 新規フィールド（エンティティ）
				Column column = new Column();

				// フィールド名
				column.Name = columnElement.Attributes["name"].Value;

				// 表示名
				column.Caption = columnElement.InnerText;

				// プライマリキーであるかどうか
				if (columnElement.Attributes["pk"] != null && "yes".Equals(columnElement.Attributes["pk"].Value))
				{
					// pk, nullable, multi and readonly count only when the attribute is exactly
					// "yes"; an absent attribute or any other value, "Yes" included, gives false.
					column.PrimaryKey = true;
				}
				else
				{
					column.PrimaryKey = false;
				}

				// NULL値を認めるかどうか
				if (columnElement.Attributes["nullable"] != null && "yes".Equals(columnElement.Attributes["nullable"].Value))
				{
					column.Nullable = true;
				}
				else
				{
					column.Nullable = false;
				}

				// フィールドタイプ
				switch (columnElement.Attributes["type"].Value)
				{
					// The type attribute is required: reading .Value on a missing attribute
					// throws.
					case "int":
						column.DataType = ColumnType.intValue;
						break;
					case "real":
						column.DataType = ColumnType.realValue;
						break;
					// The multi attribute is consulted only for text columns.
					case "text":
						if (columnElement.Attributes["multi"] != null && "yes".Equals(columnElement.Attributes["multi"].Value))
						{
							column.DataType = ColumnType.multiTextValue;
						}
						else
						{
							column.DataType = ColumnType.textValue;
						}
						break;
					default:
						// Unknown type strings such as "date" become intValue.
						column.DataType = ColumnType.intValue;
						break;
				}

				// 読取専用であるかどうか
				if (columnElement.Attributes["readonly"] != null && "yes".Equals(columnElement.Attributes["readonly"].Value))
				{
					column.ReadOnly = true;
				}
				else
				{
					column.ReadOnly = false;
				}

				// フィールドリストへ追加
				table.ColumnList.Add(column);
			}

			// テーブルリストへ追加
			this.TableList.Add(table);
		}

		// TableNames is built after parsing, so TableNames[i] always equals TableList[i].Name.
		this.TableNames = new string[this.TableList.Count];
		for (int i = 0; i < this.TableList.Count; i++)
		{
			this.TableNames[i] = this.TableList[i].Name;
		}
	}
	#endregion

	#region Tableクラス
	/// <summary>
	/// テーブルエンティティクラス。
	/// </summary>
	public class Table
	{
		#region コンストラクタ
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public Table()
		{
			// Every Table starts with an empty column list that LoadXml fills.
			this.ColumnList = new List<Column>();
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// テーブル名を取得または設定します。
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// フィールドリストを取得または設定します。
		/// </summary>
		public List<Column> ColumnList { get; set; }
		#endregion
	}
	#endregion

	#region Columnクラス
	/// <summary>
	/// カラムエンティティクラス。
	/// </summary>
	public class Column
	{
		#region プロパティ
		/// <summary>
		/// カラム名を取得または設定します。
		/// </summary>
		public string Name { get; set; }
		
		/// <summary>
		/// 表示名を取得または設定します。
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// データタイプを取得または設定します。
		/// </summary>
		public ColumnType DataType { get; set; }

		/// <summary>
		/// プライマリキーであるかどうかを取得または設定します。
		/// </summary>
		public bool PrimaryKey { get; set; }

		/// <summary>
		/// NULL値を認めるかどうかを取得または設定します。
		/// </summary>
		public bool Nullable { get; set; }

		/// <summary>
		/// 読取専用であるかどうかを取得または設定します。
		/// </summary>
		public bool ReadOnly { get; set; }
		#endregion
	}
	#endregion

	#region ColumnType列挙型
	/// <summary>
	/// フィールドタイプ。
	/// </summary>
	public enum ColumnType
	{
		/// <summary>
		/// 整数型。
		/// </summary>
		intValue = 1,
		
		/// <summary>
		/// 実数型。
		/// </summary>
		realValue = 2,

		/// <summary>
		/// テキスト型。
		/// </summary>
		textValue = 3,

		/// <summary>
		/// マルチラインテキスト型。
		/// </summary>
		multiTextValue = 4,
	}
	#endregion
}
