// Stand-in for the outside SQLite kit's SqliteDatabase class (not part of this project),
// handing on to the NuGet package Microsoft.Data.Sqlite. Only the members src/ calls.
using System;
using System.IO;

/// <summary>
/// Opens a database file under Application.persistentDataPath. A file that doesn't exist yet is
/// made from StreamingAssets/alchemist.sql, so changes made by the game stay in the file.
/// </summary>
public class SqliteDatabase
{
	// 初期データのスクリプト名
	private const string scriptFileName = "alchemist.sql";

	// DBファイルのパス
	private readonly string path;

	/// <summary>
	/// DBファイルを開きます。無ければスクリプトから作成します。
	/// </summary>
	/// <param name="dbName">DBファイル名</param>
	public SqliteDatabase(string dbName)
	{
		path = Path.Combine(UnityEngine.Application.persistentDataPath, dbName);
		if (!File.Exists(path)) {
			create();
		}
	}

	/// <summary>
	/// SQLを実行し、結果を DataTable で返します。
	/// INTEGER は Int32、REAL は double、TEXT は string、NULL は null になります。
	/// </summary>
	/// <param name="query">SQL</param>
	public DataTable ExecuteQuery(string query)
	{
		DataTable table = new DataTable();
		try {
			using (Microsoft.Data.Sqlite.SqliteConnection conn = open())
			using (Microsoft.Data.Sqlite.SqliteCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = query;
				using (Microsoft.Data.Sqlite.SqliteDataReader reader = cmd.ExecuteReader()) {
					for (int i = 0; i < reader.FieldCount; i++) {
						table.Columns.Add(reader.GetName(i));
					}
					while (reader.Read()) {
						object[] values = new object[reader.FieldCount];
						for (int i = 0; i < reader.FieldCount; i++) {
							values[i] = toValue(reader.GetValue(i));
						}
						table.AddRow(values);
					}
				}
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new global::SqliteException(e.Message);
		}
		return table;
	}

	/// <summary>
	/// 結果を返さないSQL (UPDATE など) を実行します。
	/// </summary>
	/// <param name="query">SQL</param>
	public void ExecuteNonQuery(string query)
	{
		try {
			using (Microsoft.Data.Sqlite.SqliteConnection conn = open())
			using (Microsoft.Data.Sqlite.SqliteCommand cmd = conn.CreateCommand()) {
				cmd.CommandText = query;
				cmd.ExecuteNonQuery();
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new global::SqliteException(e.Message);
		}
	}

	/// <summary>
	/// 接続を開きます。プールしないので、閉じればファイルも閉じます。
	/// </summary>
	private Microsoft.Data.Sqlite.SqliteConnection open()
	{
		Microsoft.Data.Sqlite.SqliteConnectionStringBuilder builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
		builder.DataSource = path;
		builder.Pooling = false;
		Microsoft.Data.Sqlite.SqliteConnection conn = new Microsoft.Data.Sqlite.SqliteConnection(builder.ToString());
		conn.Open();
		return conn;
	}

	/// <summary>
	/// スクリプトを一つのトランザクションで実行してDBファイルを作ります。失敗したらファイルを残しません。
	/// </summary>
	private void create()
	{
		string script = File.ReadAllText(Path.Combine(UnityEngine.Application.streamingAssetsPath, scriptFileName));
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		try {
			using (Microsoft.Data.Sqlite.SqliteConnection conn = open())
			using (Microsoft.Data.Sqlite.SqliteTransaction tran = conn.BeginTransaction())
			using (Microsoft.Data.Sqlite.SqliteCommand cmd = conn.CreateCommand()) {
				cmd.Transaction = tran;
				cmd.CommandText = script;
				cmd.ExecuteNonQuery();
				tran.Commit();
			}
		}
		catch (Microsoft.Data.Sqlite.SqliteException e) {
			File.Delete(path);
			throw new global::SqliteException(e.Message);
		}
	}

	/// <summary>
	/// 値の型を呼び出し側の想定に合わせます (INTEGER は Int32、NULL は null)。
	/// </summary>
	private static object toValue(object value)
	{
		if (value is DBNull) {
			return null;
		}
		if (value is long) {
			return checked((int)(long)value);
		}
		return value;
	}
}
