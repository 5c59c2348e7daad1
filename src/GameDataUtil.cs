/*
 * Persists small values in Unity PlayerPrefs: up to 32 flags packed into the bits of one int, and
 * a nullable DateTime stored as the text of its binary form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 端末内データの書き込み用
public class GameDataUtil
{
	// データ数(int型の場合
	private static int getBitValue(int index)
	{
		int[] bitList = { 1, 2, 4, 8, 16, 32, 64, 128,
                          256, 512, 1024, 2048, 4096, 8192, 16384, 32768,
                          65536, 131072, 262144, 524288, 1048576, 2097152, 4194304, 8388608,
                          16777216, 33554432, 67108864, 134217728, 268435456, 536870912, 1073741824, -2147483648
                        };

		// Entry i has only bit i set, and entry 31 is the sign bit; an index outside 0 to 31
		// throws.
		return bitList[index];
	}

	// クイズリストの書き込み関数
	public static void SaveBoolList(string key, List<bool> valueList)
	{
		int bitFlg = 0;
        for(int cnt = 0; cnt < valueList.Count; cnt++)
		{
			// 32以上だったら終了
			if(cnt >= 32)
			{
				break;
			}

			if (valueList[cnt])
			{
				// Item cnt sets bit cnt, so [true, false, true] is saved as 1 | 4 = 5, and items
				// past the 32nd are dropped.
				bitFlg |= getBitValue(cnt);
			}
		}

		PlayerPrefs.SetInt(key, bitFlg);
	}
	// クイズリストの読み込み関数
	public static List<bool> LoadBoolList(string key)
	{
        List<bool> valueList = new List<bool>();
		int bitFlg = PlayerPrefs.GetInt(key, 0);

        // The result always has 32 flags, so a shorter saved list comes back padded with false,
        // and a missing key gives all false.
        for(int cnt = 0; cnt < 32; cnt++)
		{
			if((bitFlg & getBitValue(cnt)) != 0)
			{
                valueList.Add(true);
			}
			else
			{
                valueList.Add(false);
			}
		}

        return valueList;
	}


	//終了日時の書き込み
	public static void SaveDateTimeData(string key, DateTime? time)
	{
		// A null time is written as the empty string, which LoadDateTimeData reads back as null.
		if (time != null) {
			PlayerPrefs.SetString (key, ((DateTime)time).ToBinary().ToString());
		} else {
			PlayerPrefs.SetString (key, "");
		}
	}

	//終了日時の読み込み
	public static DateTime? LoadDateTimeData(string key)
	{
		DateTime? time = null;
		string dateTimeMsg = PlayerPrefs.GetString (key);
		if (!String.IsNullOrEmpty (dateTimeMsg)) {
			// ToBinary keeps the DateTimeKind for FromBinary, and text that is not a whole number
			// makes Convert.ToInt64 throw.
			time = DateTime.FromBinary (Convert.ToInt64 (dateTimeMsg));
		}
		return time;
	}
}
