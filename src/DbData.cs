/*
 * Loads the game's master tables from the SQLite file into public lists once when the singleton
 * wakes. It also offers static lookups that query the file again on every call instead of reading
 * those lists. Each loader opens its own SqliteDatabase, runs one SELECT and copies the columns of
 * each row into a new entity. DataUpdate writes through DbUtil and then reloads only the list for
 * the named table, so the cached lists follow the file only for writes made through it. Story
 * pages and key-based selects are never cached and always read the file.
 */
using UnityEngine;
using System.Collections.Generic;

public class DbData : SingletonMonoBehaviour<DbData> {

	// データベースファイル名
	private const string dbFileName = "alchemist.db";

	// テーブルリスト
	public List<MonsterEntity> MonsterList;
	/// <summary>
	/// Each of these table lists is filled by AwakeAtOnce and replaced with a new instance by
	/// DataUpdate, so code that kept an earlier list reference keeps reading the old rows.
	/// </summary>
	public List<ItemEntity> ItemList;
	public List<TicketEntity> TicketList;
	public List<EnemyEntity> EnemyList;
	public List<LevelConfigEntity> LevelConfigList;
	public List<HarvestItemEntity> HarvestItemList;

	/// <summary>
	/// The six loaders run in sequence; if a query or cast throws, the exception stops this method
	/// and the lists after that point stay unassigned.
	/// </summary>
	protected override void AwakeAtOnce() {
		MonsterList = getMonsterList();
		ItemList = getItemList();
		TicketList = getTicketList();
		EnemyList = getEnemyList();
		LevelConfigList = getLevelConfigList();
		HarvestItemList = getHarvestItemList();
	}

	/// <summary>
	/// テーブル(monster)の全件取得
	/// </summary>
	private static List<MonsterEntity> getMonsterList()
	{
		List<MonsterEntity> list = new List<MonsterEntity>();

		// Each call opens its own SqliteDatabase on the file; no connection is shared between
		// loaders or lookups.
		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// ORDER BY monster_id makes list position follow ascending id, so index 0 holds the lowest
		// id, which is not necessarily id 0 or 1.
		string sql = "SELECT * FROM monster ORDER BY monster_id";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			MonsterEntity m = new MonsterEntity();
			// The direct casts expect each of these columns to come back non-null and of exactly
			// that type; a null or a different stored type makes the cast throw and aborts the
			// whole load.
			m.MonsterId = (int)row["monster_id"];
			m.MonsterName = (string)row["monster_name"];
			m.SpriteName = (string)row["sprite_name"];
			m.SilhouetteName = (string)row["silhouette_name"];
			m.SilhouetteTrial = (string)row["silhouette_trial"];
			m.Price = (int)row["price"];
			m.HintPrice = (int)row["hint_price"];
			m.Hint = (string)row["hint"];
			m.Profile = (string)row["profile"];
			m.Story = (string)row["story"];
			m.Item = (string)row["item"];
			m.SuccessExp = (int)row["success_exp"];
			m.SuccessGold = (int)row["success_gold"];
			m.FailExp = (int)row["fail_exp"];
			m.AttackPoint = (int)row["attack_point"];
			m.DefensePoint = (int)row["defense_point"];
			m.Speed = (int)row["speed"];
			m.Cleverness = (int)row["cleverness"];
			// release_item_id and reward_offer may be null; when they are, the assignment is
			// skipped and the entity keeps its default for that field.
			if (row["release_item_id"] != null) {
				m.ReleaseItemId = (int?)row["release_item_id"];
			}
			m.RewardGold = (int)row["reward_gold"];
			if (row["reward_offer"] != null) {
				m.RewardOffer = (int?)row["reward_offer"];
			}
			m.ShareBonus = (int)row["share_bonus"];
			m.Keycode = (string)row["keycode"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(monster)から、指定したモンスターを取得します
	/// </summary>
	/// <returns>指定したモンスター(モンスター情報)</returns>
	/// <param name="monsterId">モンスターId</param>
	public static MonsterEntity GetMonster(int monsterId){

		// A new entity is returned even when no row matches, so an unknown id gives an entity with
		// default fields rather than null; callers must check the fields, not the reference.
		MonsterEntity m = new MonsterEntity(); // モンスター情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// This queries the file on every call instead of searching MonsterList, so it reflects the
		// file even when the cached list is stale, at the cost of one query per lookup.
		string sql = "SELECT * FROM monster WHERE monster_id=" + monsterId;
		DataTable results = db.ExecuteQuery(sql);
		// Only the first row is read; any further rows with the same monster_id are ignored.
		if (results.Rows.Count != 0) {
			m.MonsterId = (int)results.Rows [0] ["monster_id"];
			m.MonsterName = (string)results.Rows [0] ["monster_name"];
			m.SpriteName = (string)results.Rows [0] ["sprite_name"];
			m.SilhouetteName = (string)results.Rows [0] ["silhouette_name"];
			m.SilhouetteTrial = (string)results.Rows [0] ["silhouette_trial"];
			m.Price = (int)results.Rows [0] ["price"];
			m.HintPrice = (int)results.Rows [0] ["hint_price"];
			m.Hint = (string)results.Rows [0] ["hint"];
			m.Profile = (string)results.Rows [0] ["profile"];
			m.Story = (string)results.Rows [0] ["story"];
			m.Item = (string)results.Rows [0] ["item"];
			m.SuccessExp = (int)results.Rows [0] ["success_exp"];
			m.SuccessGold = (int)results.Rows [0] ["success_gold"];
			m.FailExp = (int)results.Rows [0] ["fail_exp"];
			m.AttackPoint = (int)results.Rows [0] ["attack_point"];
			m.DefensePoint = (int)results.Rows [0] ["defense_point"];
			m.Speed = (int)results.Rows [0] ["speed"];
			m.Cleverness = (int)results.Rows [0] ["cleverness"];
			if(results.Rows[0]["release_item_id"] != null){
				m.ReleaseItemId = (int?)results.Rows [0] ["release_item_id"];
			}
			m.RewardGold = (int)results.Rows [0] ["reward_gold"];
			if(results.Rows[0]["reward_offer"] != null){
				m.RewardOffer = (int?)results.Rows [0] ["reward_offer"];
			}
			m.ShareBonus = (int)results.Rows [0] ["share_bonus"];
			m.Keycode = (string)results.Rows [0] ["keycode"];
		}
		return m;
	}

	/// <summary>
	/// テーブル(item)の全件取得
	/// </summary>
	private static List<ItemEntity> getItemList()
	{
		List<ItemEntity> list = new List<ItemEntity>();

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// Same pattern as the monster loader: one entity per row, in ascending item_id order.
		string sql = "SELECT * FROM item ORDER BY item_id";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			ItemEntity m = new ItemEntity();
			m.ItemId = (int)row["item_id"];
			m.ItemName = (string)row["item_name"];
			m.SpriteName = (string)row["sprite_name"];
			m.Price = (int)row["price"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(item)から、指定したアイテムを取得します
	/// </summary>
	/// <returns>指定したアイテム(アイテム情報)</returns>
	/// <param name="itemId">アイテムId</param>
	public static ItemEntity GetItem(int itemId){

		// As with GetMonster, a missing item_id returns an entity with default fields, not null.
		ItemEntity m = new ItemEntity(); // アイテム情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		string sql = "SELECT * FROM item WHERE item_id=" + itemId;
		DataTable results = db.ExecuteQuery(sql);
		if (results.Rows.Count != 0) {
			m.ItemId = (int)results.Rows [0] ["item_id"];
			m.ItemName = (string)results.Rows [0] ["item_name"];
			m.SpriteName = (string)results.Rows [0] ["sprite_name"];
			m.Price = (int)results.Rows [0] ["price"];
		}
		return m;
	}

	/// <summary>
	/// テーブル(ticket)の全件取得
	/// </summary>
	private static List<TicketEntity> getTicketList()
	{
		List<TicketEntity> list = new List<TicketEntity>();

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// One entity per ticket row, ordered by ticket_id, with no nullable columns to guard.
		string sql = "SELECT * FROM ticket ORDER BY ticket_id";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			TicketEntity m = new TicketEntity();
			m.TicketId = (int)row["ticket_id"];
			m.SpriteName = (string)row["sprite_name"];
			m.Price = (int)row["price"];
			m.Sheet = (int)row["sheet"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(ticket)から、指定したチケットを取得します
	/// </summary>
	/// <returns>指定したチケット(チケット情報)</returns>
	/// <param name="ticketId">チケットId</param>
	public static TicketEntity GetTicket(int ticketId){

		// A missing ticket_id returns a default TicketEntity rather than null.
		TicketEntity m = new TicketEntity(); // チケット情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		string sql = "SELECT * FROM ticket WHERE ticket_id=" + ticketId;
		DataTable results = db.ExecuteQuery(sql);
		if (results.Rows.Count != 0) {
			m.TicketId = (int)results.Rows [0] ["ticket_id"];
			m.SpriteName = (string)results.Rows [0] ["sprite_name"];
			m.Price = (int)results.Rows [0] ["price"];
			m.Sheet = (int)results.Rows [0] ["sheet"];
		}
		return m;
	}

	/// <summary>
	/// テーブル(enemy)の全件取得
	/// </summary>
	private static List<EnemyEntity> getEnemyList()
	{
		List<EnemyEntity> list = new List<EnemyEntity>();

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// One entity per enemy row, ordered by enemy_id.
		string sql = "SELECT * FROM enemy ORDER BY enemy_id";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			EnemyEntity m = new EnemyEntity();
			m.EnemyId = (int)row["enemy_id"];
			m.EnemyName = (string)row["enemy_name"];
			m.MaxHp = (int)row["max_hp"];
			m.LimitTime = (int)row["limit_time"];
			// lose_gold_rate is cast to double, so the column has to come back as a double; every
			// other enemy column is cast to int or string.
			m.LoseGoldRate = (double)row["lose_gold_rate"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(enemy)から、指定した敵を取得します
	/// </summary>
	/// <returns>指定した敵(敵情報)</returns>
	/// <param name="enemyId">敵Id</param>
	public static EnemyEntity GetEnemy(int enemyId){

		// A missing enemy_id returns a default EnemyEntity, and LoseGoldRate stays at its default.
		EnemyEntity m = new EnemyEntity(); // 敵情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		string sql = "SELECT * FROM enemy WHERE enemy_id=" + enemyId;
		DataTable results = db.ExecuteQuery(sql);
		if (results.Rows.Count != 0) {
			m.EnemyId = (int)results.Rows [0] ["enemy_id"];
			m.EnemyName = (string)results.Rows [0] ["enemy_name"];
			m.MaxHp = (int)results.Rows [0] ["max_hp"];
			m.LimitTime = (int)results.Rows [0] ["limit_time"];
			m.LoseGoldRate = (double)results.Rows [0] ["lose_gold_rate"];
		}
		return m;
	}

	/// <summary>
	/// テーブル(level_config)の全件取得
	/// </summary>
	private static List<LevelConfigEntity> getLevelConfigList()
	{
		List<LevelConfigEntity> list = new List<LevelConfigEntity>();

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// Ordered by level, so list index n holds the (n+1)th lowest level rather than level n.
		string sql = "SELECT * FROM level_config ORDER BY level";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			LevelConfigEntity m = new LevelConfigEntity();
			m.Level = (int)row["level"];
			// next_exp may be null; in that case NextExp keeps its default instead of being cast.
			if(row["next_exp"] != null){
				m.NextExp = (int?)row["next_exp"];
			}
			m.AlchemyItem = (int)row["alchemy_item"];
			m.HarvestExp = (int)row["harvest_exp"];
			m.HarvestGold = (int)row["harvest_gold"];
			m.WinExp = (int)row["win_exp"];
			m.WinGold = (int)row["win_gold"];
			m.AlchemyItem = (int)row["alchemy_item"];
			m.LevelupComment = (string)row["levelup_comment"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(level_config)から、指定したレベル情報を取得します
	/// </summary>
	/// <returns>指定したレベル情報</returns>
	/// <param name="level">レベル</param>
	public static LevelConfigEntity GetLevelConfig(int level){

		// A level with no row returns a default LevelConfigEntity, so NextExp and the reward
		// fields keep their defaults.
		LevelConfigEntity m = new LevelConfigEntity(); // レベル情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		string sql = "SELECT * FROM level_config WHERE level=" + level;
		DataTable results = db.ExecuteQuery(sql);
		if (results.Rows.Count != 0) {
			m.Level = (int)results.Rows [0] ["level"];
			if(results.Rows[0]["next_exp"] != null){
				m.NextExp = (int?)results.Rows [0] ["next_exp"];
			}
			m.AlchemyItem = (int)results.Rows [0] ["alchemy_item"];
			m.HarvestExp = (int)results.Rows [0] ["harvest_exp"];
			m.HarvestGold = (int)results.Rows [0] ["harvest_gold"];
			m.WinExp = (int)results.Rows [0] ["win_exp"];
			m.WinGold = (int)results.Rows [0] ["win_gold"];
			m.LevelupComment = (string)results.Rows [0] ["levelup_comment"];
		}
		return m;
	}

	/// <summary>
	/// テーブル(harvest_item)の全件取得
	/// </summary>
	public static List<HarvestItemEntity> getHarvestItemList()
	{
		List<HarvestItemEntity> list = new List<HarvestItemEntity>();

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		// One entity per harvest row, ordered by harvest_item_id; three rate columns are read as
		// double.
		string sql = "SELECT * FROM harvest_item ORDER BY harvest_item_id";
		DataTable results = db.ExecuteQuery(sql);
		foreach (DataRow row in results.Rows) {
			HarvestItemEntity m = new HarvestItemEntity();
			m.HarvestItemId = (int)row["harvest_item_id"];
			m.SpriteName = (string)row["sprite_name"];
			m.Width = (int)row["width"];
			m.Height = (int)row["height"];
			m.ItemType = (int)row["item_type"];
			m.SeName = (string)row["se_name"];
			m.ExpRate = (double)row["exp_rate"];
			m.GoldRate = (double)row["gold_rate"];
			m.PopupRate = (double)row["popup_rate"];
			// popup_interval may be null; the assignment is skipped and PopupInterval keeps its
			// default.
			if(row["popup_interval"] != null){
				m.PopupInterval = (int?)row["popup_interval"];
			}
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブル(harvest_item)から、指定した収穫物を取得します
	/// </summary>
	/// <returns>指定した収穫物(収穫物情報)</returns>
	/// <param name="harvestItemId">収穫物Id</param>
	public static HarvestItemEntity GetHarvestItem(int harvestItemId){

		// A missing harvest_item_id returns a default HarvestItemEntity, not null.
		HarvestItemEntity m = new HarvestItemEntity(); // 収穫物情報

		SqliteDatabase db = new SqliteDatabase(dbFileName);
		string sql = "SELECT * FROM harvest_item WHERE harvest_item_id=" + harvestItemId;
		DataTable results = db.ExecuteQuery(sql);
		if (results.Rows.Count != 0) {
			m.HarvestItemId = (int)results.Rows [0] ["harvest_item_id"];
			m.SpriteName = (string)results.Rows [0] ["sprite_name"];
			m.Width = (int)results.Rows [0] ["width"];
			m.Height = (int)results.Rows [0] ["height"];
			m.ItemType = (int)results.Rows [0] ["item_type"];
			m.SeName = (string)results.Rows [0] ["se_name"];
			m.ExpRate = (double)results.Rows [0] ["exp_rate"];
			m.GoldRate = (double)results.Rows [0] ["gold_rate"];
			m.PopupRate = (double)results.Rows [0] ["popup_rate"];
			if(results.Rows[0]["popup_interval"] != null){
				m.PopupInterval = (int?)results.Rows [0] ["popup_interval"];
			}
		}
		return m;
	}

	/// <summary>
	/// テーブル(story)から、指定したストーリーのページ情報を一定の条件で取得
	/// </summary>
	/// <returns>指定した一定の条件のストーリーのページ情報</returns>
	/// <param name="storyType">ストーリータイプ</param>
	/// <param name="storyNo">ストーリーNo</param>
	public static List<StoryEntity> GetStory(int storyType, int storyNo)
	{
		List<StoryEntity> list = new List<StoryEntity>();

		// Story pages are not cached in any list; every call reads the file.
		SqliteDatabase db = new SqliteDatabase(dbFileName);

		// The query is assembled in pieces: both filters must match, and ORDER BY page_no returns
		// the pages in reading order, e.g. pages 1, 2, 3 of story_type 1, story_no 2.
		string sql = "SELECT *";
		sql += " FROM story";
		sql += " WHERE story_type=" + storyType;
		sql += " AND story_no=" + storyNo;
		sql += " ORDER BY page_no";
		DataTable results = db.ExecuteQuery(sql);

		// No match yields an empty list rather than null, so callers can iterate without a null
		// check.
		foreach (DataRow row in results.Rows) {
			StoryEntity m = new StoryEntity();
			m.StoryType = (int)row["story_type"];
			m.StoryNo = (int)row["story_no"];
			m.PageNo = (int)row["page_no"];
			m.Story = (string)row["story"];
			list.Add(m);
		}
		return list;
	}

	/// <summary>
	/// テーブルからデータを取得
	/// </summary>
	/// <returns>列情報</returns>
	/// <param name="tableName">テーブル名</param>
	/// <param name="columnList">列情報のリスト</param>
	/// <param name="keys">主キー情報</param>
	public static Dictionary<string, object> SelectByKeys(string tableName, List<TableDefinition.Column> columnList, Dictionary<string, string> keys)
	{
		// Forwards to DbUtil with this class's file name; nothing here touches the cached lists.
		return DbUtil.SelectByKeys (dbFileName, tableName, columnList, keys);
	}

	/// <summary>
	/// テーブルへデータを登録する
	/// </summary>
	/// <param name="tableName">テーブル名</param>
	/// <param name="columnList">列情報のリスト</param>
	/// <param name="data">登録データ</param>
	public void DataUpdate(string tableName, List<TableDefinition.Column> columnList, Dictionary<string, string> data)
	{
		// The write happens first so the reload below reads the updated row; e.g.
		// DataUpdate("item", ...) ends with ItemList holding a fresh query of the item table.
		DbUtil.Update (dbFileName, tableName, columnList, data);

		// テーブルリスト更新
		switch (tableName) {
		// Only these six table names refresh a list; any other name, such as story, is written to
		// the file with no cache to reload.
		case "monster":	MonsterList = getMonsterList (); break;
		case "item":	ItemList = getItemList (); break;
		case "ticket":	TicketList = getTicketList (); break;
		case "enemy":	EnemyList = getEnemyList (); break;
		case "level_config":	LevelConfigList = getLevelConfigList (); break;
		case "harvest_item":	HarvestItemList = getHarvestItemList (); break;
		}
	}
}
