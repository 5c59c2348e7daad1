/*
 * Builds a table editor screen from an XML database definition. Start parses DbFile into a
 * TableDefinition and creates one button per table, and each button calls
 * OnClick_TableSelectButton with its list index. Selecting a table destroys the previous field
 * rows and creates one row per column under Contents. Editing a primary-key row fires
 * OnEndEdit_PrimaryKey, which loads the matching record once every key field is filled. The update
 * buttons read each row's InputField text and pass it to DbData, and all handlers share
 * selectedIndex, which stays -1 until a table is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// DBデータ操作画面のコントローラクラス。
/// </summary>
public class DbDataEditController : MonoBehaviour
{
	#region オブジェクトのパス
	/// <summary>
	/// テーブル一覧ボタンリストにアクセスするパス。
	/// </summary>
	private const string tableListPath = "Canvas/TableInfo/Table/TableList";

	/// <summary>
	/// フィールド情報のコンテンツにアクセスするパス。
	/// </summary>
	private const string contentsPath = "Canvas/ColumnsInfo/ScrollView/Contents";
	#endregion

	#region インスペクタから設定できるパブリック変数
	/// <summary>
	/// データベース定義ファイル。
	/// </summary>
	public TextAsset DbFile;

	/// <summary>
	/// テーブル選択ボタンのプレハブ。
	/// </summary>
	public GameObject TableSelectButtonPrefab;

	/// <summary>
	/// 整数フィールド表示のプレハブ。
	/// </summary>
	public GameObject IntegerColumnPrefab;

	/// <summary>
	/// テキストフィールド表示のプレハブ。
	/// </summary>
	public GameObject TextColumnPrefab;

	/// <summary>
	/// マルチラインテキストフィールド表示のプレハブ。
	/// </summary>
	public GameObject MultiTextColumnPrefab;

	/// <summary>
	/// フィールドリストのコンテンツ格納オブジェクト。
	/// </summary>
	public GameObject Contents;

	/// <summary>
	/// メッセージ表示テキスト。
	/// </summary>
	public Text Message;
	#endregion

	#region プライベート変数
	/// <summary>
	/// 選択インデックス。
	/// </summary>
	private int selectedIndex;

	/// <summary>
	/// テーブル定義エンティティ。
	/// </summary>
	private TableDefinition tableDefinition;

	/// <summary>
	/// コンテンツオブジェクトのリスト。
	/// </summary>
	private List<GameObject> columnObjList;
	#endregion

	#region 初期化処理
	/// <summary>
	/// 初期化を行います。
	/// </summary>
	private void Start()
	{
		// LoadXml throws on malformed text, so a bad DbFile stops Start before any button is
		// created.
		var xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(this.DbFile.text);

		// TableDefinition is a MonoBehaviour, so it is attached as a component rather than created
		// with new.
		this.tableDefinition = this.gameObject.AddComponent<TableDefinition>();
		this.tableDefinition.LoadXml(xmlDoc);

		int index = 0;
		GameObject obj = null;
		foreach (var table in this.tableDefinition.TableList)
		{
			obj = Object.Instantiate(this.TableSelectButtonPrefab);
			obj.transform.SetParent(GameObject.Find(DbDataEditController.tableListPath).transform);
			// SetParent keeps the world scale by default, so the local scale is reset to 1 after
			// parenting under the list.
			obj.transform.localScale = new Vector3(1, 1, 1);
			// The button is named after the table so that the Find below and the recoloring in
			// OnClick_TableSelectButton can reach it by path; duplicate table names make these
			// paths ambiguous.
			obj.name = table.Name;
			GameObject.Find(DbDataEditController.tableListPath + "/" + table.Name + "/Text").GetComponent<Text>().text = table.Name;
			// A fresh copy per iteration gives each lambda its own index; capturing index itself
			// would hand every button the final count.
			var eventIndex = index;
			obj.GetComponent<Button>().onClick.AddListener(() =>
				{
					OnClick_TableSelectButton(eventIndex);
				});
			index++;
		}
		// -1 means no table is selected; the recoloring step and dataUpdate both test for it.
		this.selectedIndex = -1;
	}
	#endregion

	#region テーブル選択押下処理
	/// <summary>
	/// テーブル選択押下時の処理を行います。
	/// </summary>
	/// <param name="index">テーブルインデックス</param>
	public void OnClick_TableSelectButton(int index)
	{
		// Clicking the table that is already selected skips the rebuild, so typed values stay and
		// only the message is cleared.
		if (!index.Equals(this.selectedIndex))
		{
			// ボタンオブジェクトの色を変更する
			GameObject.Find(DbDataEditController.tableListPath + "/" + this.tableDefinition.TableList[index].Name).GetComponent<Image>().color = new Color(1f, 1f, 0.752941f);
			// On the first selection there is no previous button whose color must be restored.
			if (-1 < this.selectedIndex)
			{
				GameObject.Find(DbDataEditController.tableListPath + "/" + this.tableDefinition.TableList[this.selectedIndex].Name).GetComponent<Image>().color = new Color(0.752941f, 0.752941f, 1f);
			}

			if (this.columnObjList != null)
			{
				// カラムオブジェクトの破棄
				foreach (var columnObj in this.columnObjList)
				{
					// Object.Destroy takes effect at the end of the frame, so the old row still
					// exists while new rows with the same column name are created; renaming it
					// keeps the path lookups below from finding the old row first.
					columnObj.name = "destroyObj";
					Object.Destroy(columnObj);
				}
			}
			this.columnObjList = new List<GameObject>();

			GameObject obj = null;
			string path;
			// Each column yields one row named after the column, so later lookups use
			// contentsPath/ColumnName/Value.
			foreach (TableDefinition.Column column in this.tableDefinition.TableList[index].ColumnList)
			{
				// Primary-key columns always use the integer prefab whatever their DataType, and
				// only they get the onEndEdit listener that loads a record.
				if (column.PrimaryKey)
				{
					obj = Object.Instantiate(this.IntegerColumnPrefab);
					obj.transform.SetParent(this.Contents.transform);
					obj.transform.localScale = new Vector3(1, 1, 1);
					obj.name = column.Name;
					path = DbDataEditController.contentsPath + "/" + obj.name;
					GameObject.Find(path + "/Title").GetComponent<Text>().text = column.Caption;
					GameObject.Find(path + "/Value/Text").GetComponent<Text>().text = string.Empty;

					// 更新処理を追加
					GameObject.Find(path + "/Value").GetComponent<InputField>().onEndEdit.AddListener(OnEndEdit_PrimaryKey);
				}
				else
				{
					// Every type except text and multi-line text, int and real included, falls to
					// the integer prefab.
					switch (column.DataType)
					{
						case TableDefinition.ColumnType.textValue:
							obj = Object.Instantiate(this.TextColumnPrefab);
							break;
						case TableDefinition.ColumnType.multiTextValue:
							obj = Object.Instantiate(this.MultiTextColumnPrefab);
							break;
						default:
							obj = Object.Instantiate(this.IntegerColumnPrefab);
							break;
					}
					obj.transform.SetParent(this.Contents.transform);
					obj.transform.localScale = new Vector3(1, 1, 1);
					obj.name = column.Name;
					path = DbDataEditController.contentsPath + "/" + obj.name;
					GameObject.Find(path + "/Title").GetComponent<Text>().text = column.Caption;
					GameObject.Find(path + "/Value/Text").GetComponent<Text>().text = string.Empty;
				}
				// The rows are kept so that the next table selection can destroy them.
				this.columnObjList.Add(obj);
			}
			this.selectedIndex = index;
		}
		this.Message.text = string.Empty;
	}
	#endregion

	#region プライマリキー入力編集終了処理
	/// <summary>
	/// プライマリキー入力編集終了時の処理を行います。
	/// </summary>
	/// <param name="value">プライマリキー入力値</param>
	public void OnEndEdit_PrimaryKey(string value)
	{
		// ready turns false when any key field is missing or empty, so a lookup runs only with a
		// complete key; with keys id and sub, filling id alone loads nothing.
		bool ready = true;
		// The listener exists only on rows created after a selection, so selectedIndex is at least
		// 0 here.
		TableDefinition.Table table = this.tableDefinition.TableList[this.selectedIndex];
		Dictionary<string, string> keyDic = new Dictionary<string, string>();
		for (int i = 0; i < table.ColumnList.Count; i++)
		{
			if (table.ColumnList[i].PrimaryKey)
			{
				var column = GameObject.Find(DbDataEditController.contentsPath + "/" + table.ColumnList[i].Name + "/Value");
				if (column != null && !string.IsNullOrEmpty(column.GetComponent<InputField>().text))
				{
					keyDic.Add(table.ColumnList[i].Name, column.GetComponent<InputField>().text);
				}
				else
				{
					ready = false;
				}
			}
		}

		if (ready)
		{
			// record is indexed by column name below, and each value is written back into the row
			// of the same name.
			var record = DbData.SelectByKeys(table.Name, table.ColumnList, keyDic);
			foreach (var column in table.ColumnList)
			{
				var obj = GameObject.Find(DbDataEditController.contentsPath + "/" + column.Name + "/Value");
				// A null in a nullable column shows as empty text and leaves the row's enabled
				// state unchanged.
				if (column.Nullable && record[column.Name] == null)
				{
					obj.GetComponent<InputField>().text = string.Empty;
				}
				else
				{
					switch (column.DataType)
					{
						case TableDefinition.ColumnType.intValue:
						case TableDefinition.ColumnType.realValue:
							// Numbers are shown through ToString, and ReadOnly columns get their
							// InputField disabled so they cannot be edited.
							obj.GetComponent<InputField>().text = record[column.Name].ToString();
							obj.GetComponent<InputField>().enabled = !column.ReadOnly;
							break;
						default:
							// Other values are cast to string, and null becomes empty text.
							if (record[column.Name] == null)
							{
								obj.GetComponent<InputField>().text = string.Empty;
							}
							else
							{
								obj.GetComponent<InputField>().text = (string)record[column.Name];
							}
							obj.GetComponent<InputField>().enabled = !column.ReadOnly;
							break;
					}
				}
			}
		}

		this.Message.text = string.Empty;
	}
	#endregion

	#region 更新押下処理
	/// <summary>
	/// 更新押下時の処理を行います。
	/// </summary>
	public void OnClick_UpdateButton()
	{
		// データベース更新（表を選ぶ前は何もしない）
		if (this.dataUpdate())
		{
			this.Message.text = "更新しました。";
		}
	}
	#endregion

	#region 更新後戻る押下処理
	/// <summary>
	/// 更新後戻る押下時の処理を行います。
	/// </summary>
	public void OnClick_UpdateBackButton()
	{
		// データベース更新
		this.dataUpdate();

		// The scene changes whether or not dataUpdate wrote anything; with no table chosen nothing
		// is written.
		SceneUtil.SceneChange("S99_Debug");
	}
	#endregion

	#region 戻る押下処理
	/// <summary>
	/// 戻る押下時の処理を行います。
	/// </summary>
	public void OnClick_BackButton()
	{
		SceneUtil.SceneChange("S99_Debug");
	}
	#endregion

	#region データ更新処理
	/// <summary>
	/// データベースを更新します。
	/// </summary>
	/// <returns>成功したらtrue、失敗したらfalse。</returns>
	private bool dataUpdate()
	{
		// Without a selected table there are no rows to read, so nothing is sent and false is
		// returned.
		if (this.selectedIndex < 0)
		{
			return false;
		}
		TableDefinition.Table table = this.tableDefinition.TableList[this.selectedIndex];
		Dictionary<string, string> data = new Dictionary<string, string>();

		for (int i = 0; i < table.ColumnList.Count; i++)
		{
			// Every column is sent as raw text, key and read-only ones included; no parsing or
			// checking happens here.
			string text = GameObject.Find(DbDataEditController.contentsPath + "/" + table.ColumnList[i].Name + "/Value").GetComponent<InputField>().text;
			data.Add(table.ColumnList[i].Name, text);
		}

		// Unlike SelectByKeys, which is called on DbData directly, the update goes through the
		// singleton instance of DbData.
		SingletonMonoBehaviour<DbData>.Instance.DataUpdate(table.Name, table.ColumnList, data);

		return true;
	}
	#endregion
}
