/*
 * Builds SQL text from column definitions and runs it against a SQLite file: SelectByKeys reads
 * one row into a dictionary keyed by column name, and Update writes every non-key column back.
 * Both take their WHERE clause from getCondition, which matches on the primary-key columns of the
 * same column list, so the dictionary passed to either must hold a value for each primary-key
 * column. A new SqliteDatabase is created on every call, and no connection is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static TableDefinition;

/// <summary>
/// DB操作用ユーティリティクラス
/// </summary>
public static class DbUtil
{
    /// <summary>
    /// 指定したキー条件に合致するデータを抽出する。
    /// </summary>
    /// <param name="dbFileName">DBファイル名</param>
    /// <param name="tableName">テーブル名</param>
    /// <param name="columnList">カラム定義情報</param>
    /// <param name="keys">キーとなるデータ</param>
    /// <returns>条件に合致するデータ</returns>
    public static Dictionary<string, object> SelectByKeys(string dbFileName, string tableName, List<Column> columnList, Dictionary<string, string> keys)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        try {
            SqliteDatabase sqlDB = new SqliteDatabase(dbFileName);

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM ").Append(tableName);
            sql.Append(getCondition(columnList, keys));
            DataTable results = sqlDB.ExecuteQuery(sql.ToString());

            // Only the first row is read, even if the keys match several rows; no match returns an
            // empty dictionary.
            if (results.Rows.Count == 0) {
                // データが取得できなかった場合、空の辞書を返す。
            } else {
                foreach (Column col in columnList) {
                    // A nullable column holding null is stored as null; other values are cast to
                    // the type given by the column's ColumnType.
                    if (col.Nullable && results.Rows[0][col.Name] == null) {
                        // DBがnullの場合はnullで初期化する。
                        data.Add(col.Name, null);
                    } else {
                        switch (col.DataType) {
                        case ColumnType.intValue:
                            data.Add(col.Name, (int)results.Rows[0][col.Name]);
                            break;
                        case ColumnType.realValue:
                            data.Add(col.Name, (double)results.Rows[0][col.Name]);
                            break;
                        case ColumnType.textValue:
                        case ColumnType.multiTextValue:
                            data.Add(col.Name, (string)results.Rows[0][col.Name]);
                            break;
                        // Columns of any other ColumnType are left out of the result, so callers
                        // must not assume every column name is present.
                        default:
                            break;
                        }
                    }
                }
            }
        }
        catch (Exception e) {
            throw e;
        }

        return data;
    }

    /// <summary>
    /// 指定したキー条件に合致するデータを更新する。
    /// </summary>
    /// <param name="dbFileName">DBファイル名</param>
    /// <param name="tableName">テーブル名</param>
    /// <param name="columnList">カラム定義情報</param>
    /// <param name="data">更新データ</param>
    public static void Update(string dbFileName, string tableName, List<Column> columnList, Dictionary<string, string> data)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("UPDATE ").Append(tableName).Append(" SET ");

        bool first = true;
        foreach (Column col in columnList) {
            // Primary-key columns are skipped here because they pick the row in the WHERE clause
            // instead of being updated.
            if (!col.PrimaryKey) {
                if (first) {
                    first = false;
                } else {
                    sb.Append(",");
                }

                // For a nullable column, null or an empty string writes SQL NULL; a non-nullable
                // text column needs a non-null value, since Replace is called on it.
                if (col.Nullable && string.IsNullOrEmpty(data[col.Name])) {
                    sb.Append(col.Name).Append("=NULL");
                } else {
                    switch (col.DataType) {
                        case ColumnType.textValue:
                        case ColumnType.multiTextValue:
                            sb.Append(col.Name).Append("='").Append(data[col.Name].Replace("'", "''")).Append("'");
                            break;
                        default:
                            // Non-text values are inserted exactly as given, so the string must
                            // already be a valid SQL literal, such as "42" or "3.5".
                            sb.Append(col.Name).Append("=").Append(data[col.Name]);
                            break;
                    }
                }
            }
        }

        sb.Append(getCondition(columnList, data));

        SqliteDatabase sqlDB = new SqliteDatabase(dbFileName);
        sqlDB.ExecuteNonQuery(sb.ToString());
    }


    #region プライベートメソッド

    /// <summary>
    /// キー設定条件を取得する
    /// </summary>
    /// <param name="columnList">カラム定義情報</param>
    /// <param name="keys">キーとなるデータ</param>
    /// <returns>キー条件</returns>
    private static string getCondition(List<Column> columnList, Dictionary<string, string> keys)
    {
        StringBuilder cond = new StringBuilder();

        bool first = true;
        // Each primary-key column adds one equality test, joined by AND. With id (int) and name
        // (text) as keys and values {id:"3", name:"O'Neil"}, this yields " WHERE id=3 AND
        // name='O''Neil'". With no primary-key column the result is empty and no WHERE clause is
        // added.
        foreach (Column col in columnList) {
            if (col.PrimaryKey) {
                if (first) {
                    cond.Append(" WHERE ").Append(col.Name).Append("=");
                    first = false;
                } else {
                    cond.Append(" AND ").Append(col.Name).Append("=");
                }

                switch (col.DataType) {
                    case ColumnType.textValue:
                    case ColumnType.multiTextValue:
                        // Doubling single quotes keeps a quote inside the value from ending the
                        // string literal; a null key becomes ''.
                        cond.Append("'").Append((keys[col.Name] ?? string.Empty).Replace("'", "''")).Append("'");
                        break;
                    default:
                        cond.Append(keys[col.Name]);
                        break;
                }
            }
        }

        return cond.ToString();
    }

    #endregion
}
