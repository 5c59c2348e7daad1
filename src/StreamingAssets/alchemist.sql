-- alchemist.db の初期データ (SqliteDatabase がファイルの無いときに実行する)

-- モンスター
CREATE TABLE monster (
	monster_id INTEGER NOT NULL PRIMARY KEY,
	monster_name TEXT NOT NULL,
	sprite_name TEXT NOT NULL,
	silhouette_name TEXT NOT NULL,
	silhouette_trial TEXT NOT NULL,
	price INTEGER NOT NULL,
	hint_price INTEGER NOT NULL,
	hint TEXT NOT NULL,
	profile TEXT NOT NULL,
	story TEXT NOT NULL,
	item TEXT NOT NULL,
	success_exp INTEGER NOT NULL,
	success_gold INTEGER NOT NULL,
	fail_exp INTEGER NOT NULL,
	attack_point INTEGER NOT NULL,
	defense_point INTEGER NOT NULL,
	speed INTEGER NOT NULL,
	cleverness INTEGER NOT NULL,
	release_item_id INTEGER,
	reward_gold INTEGER NOT NULL,
	reward_offer INTEGER,
	share_bonus INTEGER NOT NULL,
	keycode TEXT NOT NULL
);

INSERT INTO monster VALUES (1, 'スライム', 'monster_1', 'silhouette_1', 'silhouette_trial_1', 300, 100,
	'水の石と土の石をまぜてみよう。', 'ぷるぷるした体のやわらかいモンスター。', 'ぷるぷると揺れながら、いつも錬金術師のあとをついてくる。怒るとちょっとだけ固くなる。',
	'1,2', 50, 300, 10, 3, 2, 4, 1, 4, 50, 1000, 100, 'slime1');
INSERT INTO monster VALUES (2, 'ゴーレム', 'monster_2', 'silhouette_2', 'silhouette_trial_2', 500, 150,
	'土の石に命の水をそそいでみよう。', '土と石でできた力持ちのモンスター。', '命の水で動き出した土のかたまり。動きはおそいが、どんな荷物でも運んでくれる。',
	'2,3', 100, 500, 20, 5, 8, 1, 2, 5, 80, 2000, 150, 'golem2');
INSERT INTO monster VALUES (3, 'ホムンクルス', 'monster_3', 'silhouette_3', 'silhouette_trial_3', 800, 200,
	'スライムの核に命を吹きこもう。', 'フラスコの中で生まれた小さな人。', '水の石と命の水から形をもらった。とても物知りで、錬金術師の研究を手伝ってくれる。',
	'1,3,4', 200, 800, 30, 8, 5, 6, 9, NULL, 120, NULL, 200, 'homun3');

-- 素材
CREATE TABLE item (
	item_id INTEGER NOT NULL PRIMARY KEY,
	item_name TEXT NOT NULL,
	sprite_name TEXT NOT NULL,
	price INTEGER NOT NULL
);

INSERT INTO item VALUES (1, '水の石', 'item_1', 100);
INSERT INTO item VALUES (2, '土の石', 'item_2', 150);
INSERT INTO item VALUES (3, '命の水', 'item_3', 200);
INSERT INTO item VALUES (4, 'スライムの核', 'item_4', 300);
INSERT INTO item VALUES (5, 'ゴーレムの欠片', 'item_5', 400);

-- チケット (StoreController のパック順)
CREATE TABLE ticket (
	ticket_id INTEGER NOT NULL PRIMARY KEY,
	sprite_name TEXT NOT NULL,
	price INTEGER NOT NULL,
	sheet INTEGER NOT NULL
);

INSERT INTO ticket VALUES (1, 'ticket_1', 120, 1);
INSERT INTO ticket VALUES (2, 'ticket_2', 360, 3);
INSERT INTO ticket VALUES (3, 'ticket_3', 600, 6);

-- 敵 (モンスターより一つ多い)
CREATE TABLE enemy (
	enemy_id INTEGER NOT NULL PRIMARY KEY,
	enemy_name TEXT NOT NULL,
	max_hp INTEGER NOT NULL,
	limit_time INTEGER NOT NULL,
	lose_gold_rate REAL NOT NULL
);

INSERT INTO enemy VALUES (1, 'いたずらコウモリ', 10, 60, 0.1);
INSERT INTO enemy VALUES (2, '森のオオカミ', 20, 60, 0.1);
INSERT INTO enemy VALUES (3, '岩のトロル', 30, 60, 0.1);
INSERT INTO enemy VALUES (4, '闇の魔術師', 40, 60, 0.1);

-- レベル設定 (最後のレベルは next_exp が NULL)
CREATE TABLE level_config (
	level INTEGER NOT NULL PRIMARY KEY,
	next_exp INTEGER,
	alchemy_item INTEGER NOT NULL,
	harvest_exp INTEGER NOT NULL,
	harvest_gold INTEGER NOT NULL,
	win_exp INTEGER NOT NULL,
	win_gold INTEGER NOT NULL,
	levelup_comment TEXT NOT NULL
);

INSERT INTO level_config VALUES (1, 100, 2, 1, 10, 20, 100, '錬金術師の見習いになった！');
INSERT INTO level_config VALUES (2, 300, 2, 2, 15, 40, 200, 'レベルが上がった！');
INSERT INTO level_config VALUES (3, 600, 3, 3, 20, 60, 300, '素材を3つまぜられるようになった！');
INSERT INTO level_config VALUES (4, NULL, 3, 4, 25, 80, 400, '一人前の錬金術師になった！');

-- 収穫物 (6 は動画アイテム、popup_rate の合計は 1)
CREATE TABLE harvest_item (
	harvest_item_id INTEGER NOT NULL PRIMARY KEY,
	sprite_name TEXT NOT NULL,
	width INTEGER NOT NULL,
	height INTEGER NOT NULL,
	item_type INTEGER NOT NULL,
	se_name TEXT NOT NULL,
	exp_rate REAL NOT NULL,
	gold_rate REAL NOT NULL,
	popup_rate REAL NOT NULL,
	popup_interval INTEGER
);

INSERT INTO harvest_item VALUES (1, 'harvest_1', 60, 60, 1, 'se_harvest', 1.0, 1.0, 0.4, NULL); -- 薬草
INSERT INTO harvest_item VALUES (2, 'harvest_2', 60, 60, 1, 'se_harvest', 1.5, 1.5, 0.2, NULL); -- 大きい木の葉
INSERT INTO harvest_item VALUES (3, 'harvest_3', 60, 60, 1, 'se_harvest', 2.0, 2.0, 0.1, NULL); -- さそり草
INSERT INTO harvest_item VALUES (4, 'harvest_4', 60, 60, 1, 'se_harvest', 1.0, 1.0, 0.1, NULL); -- 小枝
INSERT INTO harvest_item VALUES (5, 'harvest_5', 60, 60, 1, 'se_harvest', 1.0, 1.0, 0.1, NULL); -- 小石
INSERT INTO harvest_item VALUES (6, 'harvest_6', 60, 60, 2, 'se_movie', 1.0, 10.0, 0.1, 3); -- 動画

-- ストーリー
CREATE TABLE story (
	story_type INTEGER NOT NULL,
	story_no INTEGER NOT NULL,
	page_no INTEGER NOT NULL,
	story TEXT NOT NULL,
	PRIMARY KEY (story_type, story_no, page_no)
);

-- オープニング
INSERT INTO story VALUES (1, 1, 1, 'ここは森のはずれにある小さな錬金工房。');
INSERT INTO story VALUES (1, 1, 2, '師匠は旅に出てしまった。<br>工房を守るのは見習いのあなただけ。');
INSERT INTO story VALUES (1, 1, 3, '素材を集めて、モンスターを生み出そう！');
-- チュートリアルの後
INSERT INTO story VALUES (1, 2, 1, 'これで錬金のやり方はわかったね。');
INSERT INTO story VALUES (1, 2, 2, 'さあ、いろいろなモンスターを生み出そう！');
-- ゲームクリア
INSERT INTO story VALUES (2, 1, 1, 'すべてのモンスターを生み出した！');
INSERT INTO story VALUES (2, 1, 2, '旅から戻った師匠が、あなたを一人前と認めてくれた。');
-- 赤のエンディング
INSERT INTO story VALUES (3, 1, 1, '夕焼けが工房を赤くそめている。');
INSERT INTO story VALUES (3, 1, 2, 'モンスターたちと過ごす毎日は、これからも続いていく。');
-- 白のエンディング
INSERT INTO story VALUES (3, 2, 1, '雪がしずかに森を白くおおっていく。');
INSERT INTO story VALUES (3, 2, 2, 'あなたは新しい旅に出ることにした。');
