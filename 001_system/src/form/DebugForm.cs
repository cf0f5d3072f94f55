/*
 * Provides a debug menu for testers to inspect and edit game state held in apdat_. The main screen
 * is a scrolling list of rows for money, time, flags, unlocks and data checks, and there are
 * sub-screens for character sprites, cars, courses, parts, terrain hits, skills, reinforcement,
 * atlas export, limited content, gifts and level-ups. Init fills every lookup list those screens
 * index into, loads lamp images and counts the stages in each course archive. Update and Draw both
 * branch on state_, and the main list's rows come from GetText, whose order must match the chain
 * of idx++ tests in Update. ChangeState switches screens and saves or restores the main list's
 * scroll for three of them. Touch widgets registered in Draw read and write the cursor fields
 * through GetTouchValue and SetTouchValue, and Finish applies any pending rank gain and stamps the
 * time that Init later measures from.
 */
namespace form {
    using data;
    using game;
    using game.map;
    using game.paint;
    using game.ui;
    using java.lang;
    using java.util;
    using bririlin.common.cfg;
    using bririlin.unity.form;
    using bririlin.unity.graph;
    using bririlin.unity.io;
    using bririlin.unity.math;
    using bririlin.unity.surface;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using main;
    using surface;
    using System;
    using System.Collections.Generic;

    public class DebugForm : MyFormBase {
        /// <summary>
        /// Cycled through 0..2 by the offscreen-test row and shown as n+1 of 3. Because the field
        /// is static, the chosen value is shared by every DebugForm instance and stays after this
        /// one finishes.
        /// </summary>
        public static int offscreenMode_ = 0;

        /// <summary>
        /// Cursor row in the main list. It is also the row index in the skill list and the course
        /// screen's command row. Touch widgets tagged 131072 read and write it through
        /// GetTouchValue and SetTouchValue.
        /// </summary>
        private int select_;

        /// <summary>
        /// Status message drawn along the bottom of the main and course screens while wait_ is
        /// positive. ShowText and several row actions set it together with wait_.
        /// </summary>
        public String text_ = String.Empty;

        /// <summary>
        /// Number of draws left to show text_. Draw decrements it once per call, so the 20 set by
        /// ShowText keeps a message up for 20 draws. ChangeState clears it to 0.
        /// </summary>
        public int wait_;

        /// <summary>
        /// Screen identifiers kept in state_. Update and Draw each compare state_ with these and
        /// run at most one matching branch per call.
        /// </summary>
        private const int STATE_MAIN = 0;

        private const int STATE_CHARA = 1;

        private const int STATE_BODY = 2;

        private const int STATE_CAR = 3;

        private const int STATE_CHARA2 = 4;

        private const int STATE_COURSE = 5;

        private const int STATE_PARTS = 6;

        private const int STATE_TERRAIN = 7;

        private const int STATE_SKILL = 8;

        private const int STATE_CAR_REINFORCE = 9;

        private const int STATE_PARTS_REINFORCE = 10;

        private const int STATE_MAKEATLAS = 11;

        private const int STATE_LIMITED_LOTTERY = 12;

        private const int STATE_SRANK_CAR = 13;

        private const int STATE_CAR_CHECK = 14;

        private const int STATE_GIFT = 15;

        private const int STATE_CHARA_LVUP = 16;

        /// <summary>
        /// Current screen. Init sets it to STATE_MAIN, and after that only ChangeState changes it.
        /// </summary>
        private int state_;

        /// <summary>
        /// Animation counter, raised by one in each sub-screen's Draw and wrapped at int.MaxValue.
        /// The reinforcement screens reset it to 0 after a change so that the +N delta labels show
        /// during the first 40 frames.
        /// </summary>
        private int frame_;

        /// <summary>
        /// Index into charaList_ on the character screen; ChangeState resets it to 0.
        /// </summary>
        private int chara_;

        /// <summary>
        /// Index into carList_ on the car and car-check screens, and into srankCarList_ on the
        /// S-rank screen. ChangeState resets it to 0.
        /// </summary>
        private int car_;

        /// <summary>
        /// Character ids for the sprite viewer. Id 39 always comes first, followed by every
        /// non-null character without flag 256.
        /// </summary>
        private int[] charaList_;

        private int[] headList_;

        private int[] bodyList_;

        /// <summary>
        /// Ids of every non-null car data entry, sorted ascending by sort_ in Init. The car-get
        /// row, the car screen and the car-check screen all index into it.
        /// </summary>
        private int[] carList_;

        /// <summary>
        /// Ids of the characters with flag 4. The car screen uses them as drivers, and the car
        /// reinforcement screen always uses entry 0.
        /// </summary>
        private int[] driverList_;

        /// <summary>
        /// First visible row on the list screens, or a pixel offset on the course and parts
        /// screens. Touch code 262144 reads and writes it.
        /// </summary>
        private int scrollValue_;

        /// <summary>
        /// Row cursor inside sub-screens; it decides which setting LEFT and RIGHT edit. Touch code
        /// 1376256 reads and writes it, and ChangeState resets it to 0.
        /// </summary>
        private int select2_;

        private bool all_;

        private int keyWait_;

        private int headIndex_;

        private int bodyIndex_;

        /// <summary>
        /// Colour index 0..8 on the character screen. On the car screen it is capped to the
        /// selected car's colour count.
        /// </summary>
        private int color_;

        /// <summary>
        /// Tyre variant 0..2 on the car screen, passed on to PaintCar.
        /// </summary>
        private int tire_;

        /// <summary>
        /// Grade on the car screen. Update clamps it every frame to the car's grade count minus
        /// one.
        /// </summary>
        private int grade_;

        /// <summary>
        /// Light, brake-lamp and damage toggles for the car screen, handed to PaintCar when it
        /// draws.
        /// </summary>
        private bool lamp_;

        private bool brake_;

        private bool damage_;

        /// <summary>
        /// Index into driverList_. It starts at 1, but ChangeState sets it to 0 before the car
        /// screen is ever shown.
        /// </summary>
        private int driver_ = 1;

        /// <summary>
        /// Index into courses_ on the course screen; ChangeState sets it to 0 each time that screen
        /// is entered.
        /// </summary>
        private int courseIndex_;

        /// <summary>
        /// Stage within the selected course, from 0 to that course's stage count minus one. Tapping
        /// a chart sets it through touch code 1769472.
        /// </summary>
        private int stageIndex_;

        /// <summary>
        /// Holds one pair per course archive found in Init. The key is the course number taken from
        /// the file name and the value is the stage count that Map.GetStagesNum reported.
        /// </summary>
        private List<KeyValuePair<int, int>> courses_ = new List<KeyValuePair<int, int>>();

        /// <summary>
        /// Index into EntryData.TIMEZONENAMES. Unlike the course and stage indices, ChangeState
        /// keeps this value between visits.
        /// </summary>
        private int timezoneIndex_ = 1;

        /// <summary>
        /// Index into EntryData.WEATHERICONS, which is also used to name the weather on screen; it
        /// is kept between visits like the time zone.
        /// </summary>
        private int weatherIndex_;

        private int soundBGM_;

        private int soundSE_;

        /// <summary>
        /// Index into carList_ for the car-get row; it wraps in both directions.
        /// </summary>
        private int getCarIndex_;

        /// <summary>
        /// Grid of [part id, variant] cells, four cells to a row. Each part takes two consecutive
        /// cells, variant 0 and then variant 1, and unused trailing cells hold {-1, 0}.
        /// </summary>
        private int[][][] partsTable_;

        /// <summary>
        /// Main-list scroll and cursor that ChangeState saves on entering the course, parts or
        /// skill screen and restores on the way back.
        /// </summary>
        private int backupScroll_;

        private int backupSelect_;

        /// <summary>
        /// Chart images for the course currently listed on the course screen, one per stage. They
        /// are disposed when another course is chosen and again in Finish.
        /// </summary>
        private Image[] imgCircuits_;

        /// <summary>
        /// Circuit data for each stage of the listed course, null where no circuit matches that
        /// course and stage.
        /// </summary>
        private CircuitData[] circuits_;

        /// <summary>
        /// Total pixel height of the circuit list, which is fed to the course screen's scroll bar.
        /// </summary>
        private int circuitHeight_;

        /// <summary>
        /// courseIndex_ value the charts were built for. Init sets it to -1 so that the first
        /// course-screen draw always builds them.
        /// </summary>
        private int circuitCourse_;

        /// <summary>
        /// Probe point of the terrain screen, in game pixels. It is centred when the screen opens
        /// and moved by touches on component 17.
        /// </summary>
        private int terrainPointX_;

        private int terrainPointY_;

        /// <summary>
        /// Fixed list of skills 113, 116 and 117, the same three ids that the mechanic-skill row
        /// turns into commands.
        /// </summary>
        private SkillData[] mecSKillList_;

        private int mecSkillIndex_;

        /// <summary>
        /// Skills of type 1 with non-zero learners_, listed on the skill screen so their debug_
        /// flags can be toggled.
        /// </summary>
        private SkillData[] skillList_;

        /// <summary>
        /// Snapshot of the non-null garage cars, taken when the car reinforcement screen opens.
        /// </summary>
        private Car[] reinforceCarList_;

        /// <summary>
        /// Snapshot of the part packs (type 1) in the store stock, taken when the parts
        /// reinforcement screen opens.
        /// </summary>
        private Parts[] reinforcePartsList_;

        private int reinforceIndex_;

        /// <summary>
        /// Last change in each shown stat after a grade or level step. Cars use four slots, in the
        /// order GetSpeck 1, 2, 3, 0; parts use ten slots, one per performance entry.
        /// </summary>
        private int[] reinforceSpecks_;

        /// <summary>
        /// Each group's driver followed by that group's mechanics, for the level-up screen.
        /// </summary>
        private Character[] lvupCharas_;

        private int lvupIndex_;

        /// <summary>
        /// Rank bonuses that carry any bonus, sale or script content, cycled by the rank-bonus row.
        /// </summary>
        private RankBonusData[] rankBonusList_;

        private int rankBonusIndex_;

        /// <summary>
        /// Queue of {map name, stage} pairs that the atlas screen works through, one per Update.
        /// makeAtlasCount_ is the index of the next entry.
        /// </summary>
        private string[][] makeAtlasList_;

        private int makeAtlasCount_;

        /// <summary>
        /// Collects one "name_stage:seats" line per course stage during atlas export; it is logged
        /// once the queue ends.
        /// </summary>
        private string circuitAudiences_;

        /// <summary>
        /// Rank steps requested on the rank row. Until Finish passes the total to RankUp, it only
        /// changes the value GetText displays.
        /// </summary>
        private int addRank_;

        private string keyValue_ = String.Empty;

        /// <summary>
        /// Enabled limited lotteries, sorted ascending by sort_.
        /// </summary>
        private LimitedLotteryData[] limitedLottery_;

        /// <summary>
        /// Codes shown on the limited-content screen. A lottery id is stored as is, an item with a
        /// sale start as 1000 + id, and an entry with an entry start as 2000 + id. Draw decodes
        /// them by range and % 1000, so every id must stay below 1000.
        /// </summary>
        private List<int> limitedContents_;

        /// <summary>
        /// Ids of lottery cars that also carry flag 1024, sorted ascending by sort_.
        /// </summary>
        public int[] srankCarList_;

        private int talkIndex_;

        private int newsIndex_;

        private int evtIndex_;

        private int charaIndex_;

        /// <summary>
        /// Ids of characters with flag 16; both sub-forms pushed by the character A check row
        /// receive this list.
        /// </summary>
        private int[] charactersA_;

        /// <summary>
        /// Ids of characters without flag 16 whose name contains at least one ASCII Latin letter.
        /// </summary>
        private int[] charactersB_;

        /// <summary>
        /// Ids of all non-null circuits, in data order.
        /// </summary>
        private int[] circuitList_;

        /// <summary>
        /// Every item, part and car kit wrapped in a DataPack. The gift screen lists each one with
        /// its compensation code.
        /// </summary>
        private List<DataPack> gifts_ = new List<DataPack>();

        private int popupIndex_;

        /// <summary>
        /// Sample popup texts cycled by the popup check row. Each is handed to AddPopupMessage
        /// exactly as written, with its colour tags and &lt;0&gt;/&lt;1&gt; markers left in.
        /// </summary>
        private string[] POPUPMESSAGES = new String[] { "<co=3c64c8><0></co>から対戦を申し込まれました!!", "新しいレースが追加されました", "『<co=0000c8><0></co>』が研究出来ます", "『<co=0000c8><0></co>』を新発売!!", "『<co=0000c8><0></co>』を入荷", "<co=3c64c8><0></co>を<co=3c64c8><1>個</co>採卵しました", "今日の持込金<co=0000c8><0></co>を振り込みました", "明日は<co=000080><0></co>選手の契約更新", "明日は所属ドライバー<0>名の契約更新です", "<co=3c64c8><0></co>の進化を中止しました", "<co=0000c8><0></co>で<1>位でした", "<co=0000c8><0></co>をﾘﾀｲｱしました", "<co=000080><0></co>の修理を指示しました", "<co=3c64c8><0></co>のｱｯﾌﾟｸﾞﾚｰﾄﾞを開始", "ﾒｶﾆｯｸの教育を開始します", "倉庫外の持ち物が破棄されました…", "<co=3c64c8><0></co>が完成しました", "<co=3c64c8><0></co>と引っ越し費用を復旧" };

        public DebugForm() : base(6) {
        }

        /// <summary>
        /// Builds the main list as {label, value} pairs from current state, so each Update and Draw
        /// call sees fresh values. Under Config.PTW only the one-hour time row exists; otherwise
        /// there are 83 rows, and row k must line up with the k-th select_ == idx++ block in
        /// Update. The value column indexes rankBonusList_, carList_ and mecSKillList_ directly, so
        /// those lists must not be empty, and ints[113] must stay within 0..3 to index
        /// atlasLevelNames.
        /// </summary>
        internal string[][] GetText() {
            // Calendar slots 2, 4 and 5 are the day, hour and minute, the same slots Draw prints
            // as the date's day and the time.
            int[] calendar = apdat_.GetCalendar(main.AppData.GetTimeMillis(), false);
            String[] atlasLevelNames = new String[] { "無し", "低", "中", "高" };
            if (Config.PTW) {
                return new string[][] { new String[] { "経過時間(+1h)", calendar[2] + "日" + calendar[4] + "時" + calendar[5] + "分" } };
            } else {
                // Year and month are stored zero-based and shown plus one, so ints[1] = 11 reads
                // as 12. The rank cell adds the pending addRank_ to the saved rank. The three
                // ON/OFF cells read 0 as ON, matching the way Update writes 0 on RIGHT.
                return new String[][] { new String[] { "経過時間(+1h)", calendar[2] + "日" + calendar[4] + "時" + calendar[5] + "分" }, new String[] { "経過時間(+1d)", calendar[2] + "日" + calendar[4] + "時" + calendar[5] + "分" }, new String[] { "資金", main.AppData.CommaSeparate(apdat_.save_.lngs[0]) + " G" }, new String[] { "研究データ", apdat_.save_.ints[21] + " P" }, new String[] { "メダル", apdat_.GetMedal() + " 枚" }, new String[] { "ピース", apdat_.save_.ints[150] + " 枚" }, new String[] { "ガンボル", apdat_.save_.ints[153] + " 匹" }, new String[] { "年", apdat_.save_.ints[0] + 1 + " 年" }, new String[] { "月", apdat_.save_.ints[1] + 1 + " 月" }, new String[] { "ランク", String.Empty + (apdat_.save_.ints[53] + addRank_) }, new String[] { "ﾗﾝｸﾎﾞｰﾅｽ", String.Empty + Format(rankBonusIndex_ + 1, 2) + "/" + rankBonusList_.Length + " ID[" + Format(rankBonusList_[rankBonusIndex_].id_, 2) + "] " + ((rankBonusList_[rankBonusIndex_].state_ == 1) ? "○" : "－") }, new String[] { "ｱﾄﾗｽLv", String.Empty + atlasLevelNames[apdat_.save_.ints[113]] }, new String[] { "ﾌﾚｰﾑﾚｰﾄ", String.Empty + apdat_.save_.ints[116] }, new String[] { "描画", String.Empty + ((apdat_.save_.ints[117] == 0) ? "ON" : "OFF") }, new String[] { "更新", String.Empty + ((apdat_.save_.ints[118] == 0) ? "ON" : "OFF") }, new String[] { "ﾚﾝﾀﾞﾘﾝｸﾞ", String.Empty + ((apdat_.save_.ints[119] == 0) ? "ON" : "OFF") }, new String[] { "スタンド", (apdat_.chipModels_[5].Check(32768L)) ? "static" : "dynamic" }, new String[] { "ﾊﾞﾅﾅ", apdat_.itemData_[200].GetStock() + "個" }, new String[] { "車GET", Format(getCarIndex_ + 1, 2) + "/" + carList_.Length + " " + apdat_.carData_[carList_[getCarIndex_]].name_ }, new String[] { "ﾒｶﾆｯｸｽｷﾙ", Format(mecSkillIndex_ + 1, 2) + "/" + mecSKillList_.Length + " " + mecSKillList_[mecSkillIndex_].name_ }, new String[] { "フラグALL", String.Empty }, new String[] { "車種ALL", String.Empty }, new String[] { "パーツALL", String.Empty }, new String[] { "ｴﾝﾄﾘｰALL", String.Empty }, new String[] { "ｽﾎﾟﾝｻｰALL", String.Empty }, new String[] { "建築ALL", String.Empty }, new String[] { "ﾗｲｾﾝｽALL", String.Empty }, new String[] { "駆動方式ALL", String.Empty }, new String[] { "ﾃｸﾉﾛｼﾞｰALL", String.Empty }, new String[] { "ｷｬﾗｸﾀ確認", String.Empty }, new String[] { "車確認", String.Empty }, new String[] { "ﾏｼﾝ強化", String.Empty }, new String[] { "ｱｲﾃﾑ追加", String.Empty }, new String[] { "ｺｰｽ確認", String.Empty }, new String[] { "宅配便", String.Empty }, new String[] { "満ﾀﾝ", String.Empty }, new String[] { "ﾊﾟｰﾂ情報", String.Empty }, new String[] { "地形ﾁｪｯｸ", String.Empty }, new String[] { "権利証", String.Empty }, new String[] { "引っ越し", String.Empty }, new String[] { "敷地・超拡大", String.Empty }, new String[] { "ｽｷﾙﾃﾞﾊﾞｯｸﾞ", String.Empty }, new String[] { "ﾚｰｽを優勝済みに", String.Empty }, new String[] { "車にﾀﾞﾒｰｼﾞを与える", String.Empty }, new String[] { "進化可能に", String.Empty }, new String[] { "ﾊﾟｰﾂのｸﾞﾚｰﾄﾞｱｯﾌﾟ", String.Empty }, new String[] { "ﾗｲｾﾝｽの獲得", String.Empty }, new String[] { "ｵﾌｽｸﾘｰﾝﾃｽﾄ", (offscreenMode_ + 1) + "/3" }, new String[] { "オーブ増加", String.Empty }, new String[] { "車強化", String.Empty }, new String[] { "車超強化", String.Empty }, new String[] { "パーツ強化", String.Empty }, new String[] { "ｻｰｷｯﾄ情報の出力", String.Empty }, new String[] { "ｻｰｷｯﾄのｱﾄﾗｽﾋﾝﾄ出力", String.Empty }, new String[] { "ちんどん屋", String.Empty }, new String[] { "カイロくん像", String.Empty }, new String[] { "上級グランプリテスト", String.Empty }, new String[] { "限定コンテンツ確認", String.Empty }, new String[] { "Sランクカー", String.Empty }, new String[] { "車破損チェック", String.Empty }, new String[] { "補償コード", String.Empty }, new String[] { "キャラLVUP", String.Empty }, new String[] { "LTﾁｪｯｸ 会話", String.Empty + (talkIndex_ + 1) + "/" + main.AppData.talks_.Length }, new String[] { "LTﾁｪｯｸ ﾆｭｰｽ", String.Empty + (newsIndex_ + 1) + "/" + apdat_.newsTexts_.Length }, new String[] { "LTﾁｪｯｸ ｲﾍﾞﾝﾄﾒｯｾｰｼﾞ", String.Empty + (evtIndex_ + 1) + "/" + apdat_.eventMsgs_.Length }, new String[] { "LTﾁｪｯｸ ｷｬﾗｸﾀ.A", String.Empty }, new String[] { "LTﾁｪｯｸ ｷｬﾗｸﾀ.B", charaIndex_ + 1 + "/" + charactersB_.Length + " " + ((charactersB_.Length <= 0) ? String.Empty : apdat_.characters_[charactersB_[charaIndex_]].name_) }, new String[] { "LTﾁｪｯｸ 車種", String.Empty }, new String[] { "LTﾁｪｯｸ ﾎﾞﾃﾞｨｽﾀｲﾙ", String.Empty }, new String[] { "LTﾁｪｯｸ ﾊﾟｰﾂ", String.Empty }, new String[] { "LTﾁｪｯｸ ｱｲﾃﾑ", String.Empty }, new String[] { "LTﾁｪｯｸ 限定くじ", String.Empty }, new String[] { "LTﾁｪｯｸ 駆動方式", String.Empty }, new String[] { "LTﾁｪｯｸ ライセンス", String.Empty }, new String[] { "LTﾁｪｯｸ レース", String.Empty }, new String[] { "LTﾁｪｯｸ サーキット", String.Empty }, new String[] { "LTﾁｪｯｸ チップ", String.Empty }, new String[] { "LTﾁｪｯｸ ヒント", String.Empty }, new String[] { "LTﾁｪｯｸ ﾃｸﾉﾛｼﾞｰ", String.Empty }, new String[] { "LTﾁｪｯｸ PHASE_STR", String.Empty }, new String[] { "LTﾁｪｯｸ FUKIDASHITEXT", String.Empty }, new String[] { "LTﾁｪｯｸ ポップアップ", String.Empty + (popupIndex_ + 1) + "/" + POPUPMESSAGES.Length }, new String[] { "LTﾁｪｯｸ スポンサー", String.Empty } };
            }
        }

        /// <summary>
        /// Builds every lookup table the sub-screens index into, loads any missing car and brake
        /// lamp images, counts the stages in each course archive, and always returns true. It must
        /// run before Update or Draw, because GetText and the screens index the arrays it fills.
        /// </summary>
        public override bool Init() {
            base.Init();
            canvas_.DecideKeyState();
            SetSoftLabel(main.AppData.softLabels_[0], main.AppData.softLabels_[3], null, null);
            state_ = STATE_MAIN;
            {
                JarInflater jar = null;
                {
                    Vector v = new Vector();
                    // Character 39 is always placed first, and Draw has a dedicated set of poses
                    // for it.
                    v.AddElement(new JInteger(39));
                    for (int i = 0; i < apdat_.characters_.Length; i++) {
                        Character chara = apdat_.characters_[i];
                        // Characters with flag 256 are left out of the sprite viewer.
                        if (chara == null || chara.Check(256L)) {
                            continue;
                        }
                        v.AddElement(new JInteger(i));
                    }
                    charaList_ = apdat_.IntegerVectorToIntAry(v);
                    v = new Vector();
                    for (int i = 0; i < apdat_.characters_.Length; i++) {
                        Character chara = apdat_.characters_[i];
                        // Only characters with flag 4 become selectable drivers.
                        if (chara == null || chara.Check(4L) == false) {
                            continue;
                        }
                        v.AddElement(new JInteger(i));
                    }
                    driverList_ = apdat_.IntegerVectorToIntAry(v);
                    bool[] bodyExists = new bool[256];
                    bool[] headExists = new bool[256];
                    v = new Vector();
                    for (int i = 0; i < headExists.Length; i++) {
                        if (headExists[i]) {
                            v.AddElement(new JInteger(i));
                        }
                    }
                    headList_ = apdat_.IntegerVectorToIntAry(v);
                    v = new Vector();
                    for (int i = 0; i < bodyExists.Length; i++) {
                        if (bodyExists[i]) {
                            v.AddElement(new JInteger(i));
                        }
                    }
                    bodyList_ = apdat_.IntegerVectorToIntAry(v);
                    v = new Vector();
                    for (int i = 0; i < apdat_.carData_.Length; i++) {
                        if (apdat_.carData_[i] == null) {
                            continue;
                        }
                        v.AddElement(new JInteger(i));
                    }
                    carList_ = apdat_.IntegerVectorToIntAry(v);
                    // Bubble sort ascending by sort_. Swapping only on a strict > keeps equal
                    // values in id order, so sort_ values 5, 2, 2 become 2, 2, 5 with the two 2s
                    // still in their original order.
                    for (int i = 0; i < carList_.Length - 1; i++) {
                        for (int j = carList_.Length - 1; j > i; j--) {
                            if (apdat_.carData_[carList_[j - 1]].sort_ > apdat_.carData_[carList_[j]].sort_) {
                                int temp = carList_[j - 1];
                                carList_[j - 1] = carList_[j];
                                carList_[j] = temp;
                            }
                        }
                    }
                    v = new Vector();
                    for (int i = 0; i < apdat_.carData_.Length; i++) {
                        if (apdat_.carData_[i] == null) {
                            continue;
                        }
                        CarData carData = apdat_.carData_[i];
                        // A car joins the S-rank list only if it is a lottery car and also has
                        // flag 1024; the same bubble sort then orders the list.
                        if (carData.isLottery_ && carData.Check(1024L)) {
                            v.AddElement(new JInteger(i));
                        }
                    }
                    srankCarList_ = apdat_.IntegerVectorToIntAry(v);
                    for (int i = 0; i < srankCarList_.Length - 1; i++) {
                        for (int j = srankCarList_.Length - 1; j > i; j--) {
                            if (apdat_.carData_[srankCarList_[j - 1]].sort_ > apdat_.carData_[srankCarList_[j]].sort_) {
                                int temp = srankCarList_[j - 1];
                                srankCarList_[j - 1] = srankCarList_[j];
                                srankCarList_[j] = temp;
                            }
                        }
                    }
                    // Indices 113, 116 and 117 must exist in skillData_. The mechanic-skill row
                    // compares each skill's id_ with these same three numbers.
                    mecSKillList_ = new SkillData[] { apdat_.skillData_[113], apdat_.skillData_[116], apdat_.skillData_[117] };
                    List<SkillData> vSkillList = new List<SkillData>();
                    foreach (SkillData skillData in apdat_.skillData_) {
                        // The skill screen lists only skills of type 1 that have learners.
                        if (skillData == null || skillData.type_ != 1 || skillData.learners_ == 0) {
                            continue;
                        }
                        vSkillList.Add(skillData);
                    }
                    skillList_ = vSkillList.ToArray();
                    Vector humans = new Vector();
                    for (int i = 0; i < charaList_.Length; i++) {
                        // Each listed character is added in nine colour variants, matching the
                        // nine colours the character screen cycles through. For example, 20
                        // characters give 180 humans before the pending ones are appended.
                        for (int j = 0; j < 9; j++) {
                            Human human = new Human(0, charaList_[i]);
                            human.team_ = 0;
                            human.color_ = j;
                            humans.AddElement(human);
                        }
                    }
                    // Humans already queued in updateResourceHumans_ are appended so that
                    // UpdateResource handles them in the same pass.
                    for (int i = 0; i < apdat_.updateResourceHumans_.Size(); i++) {
                        humans.AddElement(apdat_.updateResourceHumans_.ElementAt(i));
                    }
                    apdat_.UpdateResource(humans);
                    soundBGM_ = 0;
                    soundSE_ = 0;
                    // Adds the time since the stamp in lngs[6] to the running total in lngs[7],
                    // then stamps lngs[6] again; Finish restamps it on exit. For example, a stamp
                    // of 1,000 with now at 5,000 adds 4,000 to lngs[7].
                    long now = AppData.GetTimeMillis();
                    apdat_.save_.lngs[0x7] += now - apdat_.save_.lngs[6];
                    apdat_.save_.lngs[6] = now;
                    List<PartsData> dataList = new List<PartsData>();
                    // Null slots are dropped, so the grid below has no gaps.
                    foreach (PartsData data in apdat_.partsData_) {
                        if (data == null) {
                            continue;
                        }
                        dataList.Add(data);
                    }
                    // Each part needs two cells in rows of four. For example, 5 parts need 10
                    // cells, so countH = (10 + 3) / 4 = 3 rows, and the last two cells stay at
                    // {-1, 0}.
                    int countW = 4;
                    int countH = (dataList.Count * 2 + countW - 1) / countW;
                    partsTable_ = new int[countH][][];
                    for (int i = 0; i < partsTable_.Length; i++) {
                        partsTable_[i] = new int[countW][];
                        for (int j = 0; j < partsTable_[i].Length; j++) {
                            partsTable_[i][j] = new int[] { -1, 0 };
                        }
                    }
                    int cell = 0;
                    for (int i = 0; i < dataList.Count; i++) {
                        for (int j = 0; j < 2; j++) {
                            // cell / countW is the row and cell % countW is the column: cell 5
                            // lands in row 1, column 1.
                            int row = cell / countW;
                            int column = cell % countW;
                            partsTable_[row][column][0] = dataList[i].id_;
                            // Variants 0 and 1 of the same part sit side by side; the parts screen
                            // draws variant 1 shifted up and to the left.
                            partsTable_[row][column][1] = j;
                            cell++;
                        }
                    }
                    List<LimitedLotteryData> limitedLottery = new List<LimitedLotteryData>();
                    foreach (LimitedLotteryData limitedLot in apdat_.limitedLotData_) {
                        if (limitedLot == null || limitedLot.IsEnable() == false) {
                            continue;
                        }
                        limitedLottery.Add(limitedLot);
                    }
                    limitedLottery_ = limitedLottery.ToArray();
                    // The lotteries are sorted by sort_ before their ids are copied, so they head
                    // the content list in that order.
                    ArrayUtil.Sort<LimitedLotteryData>(limitedLottery_, (x, y) => (x.sort_ - y.sort_));
                    limitedContents_ = new List<int>();
                    foreach (LimitedLotteryData limited in limitedLottery_) {
                        limitedContents_.Add(limited.id_);
                    }
                    // Items and entries join only when their start field is not -1. The offsets
                    // 1000 and 2000 mark which table each code belongs to.
                    foreach (ItemData item in apdat_.itemData_) {
                        if (item == null || item.saleStart_ == -1) {
                            continue;
                        }
                        limitedContents_.Add(1000 + item.id_);
                    }
                    foreach (EntryData entry in apdat_.entryData_) {
                        if (entry == null || entry.entryStart_ == -1) {
                            continue;
                        }
                        limitedContents_.Add(2000 + entry.id_);
                    }
                    // Lottery resources are loaded once, on first need. The parts screen draws its
                    // base sprite from them.
                    if (apdat_.resLottery_ == null) {
                        apdat_.resLottery_ = new ResourceManager(null).SetRecordNameBits(0);
                        apdat_.resLottery_.Load(RecordStore.ReadRecord(1, 24), 3);
                    }
                    circuitCourse_ = -1;
                    // Lamp images come from record 27. Each car's lamp index loads carNN.png and
                    // carNNb.png once, zero-padded to two digits; for example, lamp 7 uses
                    // car07.png and car07b.png.
                    jar = new JarInflater(RecordStore.ReadRecord(1, 27));
                    foreach (CarData carData in apdat_.carData_) {
                        if (carData == null) {
                            continue;
                        }
                        int lamp = carData.lamp_;
                        if (lamp == -1) {
                            continue;
                        }
                        if (apdat_.imgCarLamp_[lamp] == null) {
                            String path = "car" + StringUtil.FormatString("" + lamp, 2, '0') + ".png";
                            // If the lamp file is missing, the rest of this car is skipped,
                            // including its brake lamp image.
                            if (jar.Exist(path) == false) {
                                continue;
                            }
                            byte[] bin = jar.GetData(path);
                            apdat_.imgCarLamp_[lamp] = Image.Load(bin);
                            // An optional companion file, named by Image.GetOptionFile, is passed
                            // to LoadOptimize when the archive has it.
                            if (apdat_.imgCarLamp_[lamp] != null && jar.Exist(Image.GetOptionFile(path))) {
                                apdat_.imgCarLamp_[lamp].LoadOptimize(jar.GetData(Image.GetOptionFile(path)), null);
                            }
                        }
                        if (apdat_.imgBreakeLamp_[lamp] == null) {
                            String path = "car" + StringUtil.FormatString("" + lamp, 2, '0') + "b.png";
                            if (jar.Exist(path) == false) {
                                continue;
                            }
                            byte[] bin = jar.GetData(path);
                            apdat_.imgBreakeLamp_[lamp] = Image.Load(bin);
                            if (apdat_.imgBreakeLamp_[lamp] != null && jar.Exist(Image.GetOptionFile(path))) {
                                apdat_.imgBreakeLamp_[lamp].LoadOptimize(jar.GetData(Image.GetOptionFile(path)), null);
                            }
                        }
                    }
                    jar.Close();
                    List<RankBonusData> vRankBonus = new List<RankBonusData>();
                    foreach (RankBonusData rankBonusData in apdat_.rankBonusData_) {
                        if (rankBonusData == null) {
                            continue;
                        }
                        // Rank bonuses with no bonus, sale or script content are left out, so the
                        // rank-bonus row's count and index cover only bonuses that can do
                        // something.
                        if (rankBonusData.bonus_.Length > 0 || rankBonusData.sales_.Length > 0 || rankBonusData.script1_.Length > 0 || rankBonusData.script2_.Length > 0) {
                            vRankBonus.Add(rankBonusData);
                        }
                    }
                    rankBonusList_ = vRankBonus.ToArray();
                    {
                        RecordStore store = null;
                        try {
                            // Scans course00.mab through course99.mab in the map archive and
                            // records the stage count of each file that exists; gaps in the
                            // numbering are skipped. The record store and the archive are both
                            // closed in finally, even if the read throws.
                            store = RecordStore.OpenRecordStore(1);
                            jar = new JarInflater("map");
                            IApplication.GetCurrentApp().RunOnUiThread(delegate () {
                                for (int j = 0; j < 100; j++) {
                                    String name = "course" + StringUtil.FormatString(JString.ValueOf(j), 2, '0') + ".mab";
                                    if (jar.Exist(name) == false) {
                                        continue;
                                    }
                                    int stages = Map.GetStagesNum(jar.GetData(name));
                                    courses_.Add(new KeyValuePair<int, int>(j, stages));
                                }
                            }, true);
                        } finally {
                            if (jar != null) {
                                jar.Close();
                            }
                            jar = null;
                            if (store != null) {
                                store.CloseRecordStore();
                            }
                            store = null;
                        }
                    }
                    List<int> ids = new List<int>();
                    foreach (Character chara in apdat_.characters_) {
                        if (chara != null && chara.Check(16L)) {
                            ids.Add(chara.id_);
                        }
                    }
                    charactersA_ = ids.ToArray();
                    ids = new List<int>();
                    foreach (Character chara in apdat_.characters_) {
                        // A character with flag 16 can only go into list A. List B takes the rest
                        // whose name has at least one ASCII Latin letter, as checked by the
                        // regular expression.
                        if (chara != null && !chara.Check(16L) && chara.name_ != null && System.Text.RegularExpressions.Regex.IsMatch(chara.name_, "[a-zA-Z]")) {
                            ids.Add(chara.id_);
                        }
                    }
                    charactersB_ = ids.ToArray();
                    ids = new List<int>();
                    foreach (CircuitData circuit in apdat_.circuitData_) {
                        if (circuit == null) {
                            continue;
                        }
                        ids.Add(circuit.id_);
                    }
                    circuitList_ = ids.ToArray();
                    // Gift order is fixed: all items first, then all parts, then one car kit per
                    // car.
                    foreach (ItemData item in apdat_.itemData_) {
                        if (item == null) {
                            continue;
                        }
                        gifts_.Add(new DataPack(item));
                    }
                    foreach (PartsData parts in apdat_.partsData_) {
                        if (parts == null) {
                            continue;
                        }
                        gifts_.Add(new DataPack(new Parts(parts, null)));
                    }
                    foreach (CarData car in apdat_.carData_) {
                        if (car == null) {
                            continue;
                        }
                        gifts_.Add(new DataPack(new CarKit(new Car(0, 0, car.id_))));
                    }
                    List<Character> vCharacterLvUp = new List<Character>();
                    // Each group adds its driver, if it has one, followed by every mechanic id in
                    // its list, resolved through characters_.
                    foreach (Group group in apdat_.groups_) {
                        if (group == null) {
                            continue;
                        }
                        Character member = group.GetDriver();
                        if (member != null) {
                            vCharacterLvUp.Add(member);
                        }
                        for (int j = 0; j < group.mechanic_.Size(); j++) {
                            int charaId = ((JInteger)group.mechanic_.ElementAt(j)).IntValue();
                            member = apdat_.characters_[charaId];
                            vCharacterLvUp.Add(member);
                        }
                    }
                    lvupCharas_ = vCharacterLvUp.ToArray();
                }
                return true;
            }
        }

        /// <summary>
        /// Handles one frame of input for the current screen. It returns true except where an
        /// action returns the result of Pop, Push or ChangeCurrentForm, and only one state branch
        /// runs per call.
        /// </summary>
        public override bool Update() {
            base.Update();
            if (state_ == STATE_MAIN) {
                // KeyCode.LEFT lowers the selected row's value, KeyCode.RIGHT raises it and KeyCode.A
                // runs its action; KeyCode.UP and KeyCode.DOWN move the selection back and forward. Each
                // `select_ == idx++` test advances idx whether or not it matches, because the left
                // operand of && is always evaluated. So idx counts the rows in order, and after
                // the last block it equals texts.Length.
                String[][] texts = GetText();
                int idx = 0;
                // Under Config.PTW only the single time row exists, so idx ends at 1 and UP and
                // DOWN always leave select_ at 0.
                if (Config.PTW) {
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // One step is 3,600,000 ms, which is one hour. LEFT is floored at 0
                            // rather than going negative.
                            apdat_.save_.lngs[3] = AppData.ClampMin(apdat_.save_.lngs[3] - 3600000L, 0L);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 3600000L;
                        }
                    }
                } else {
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            apdat_.save_.lngs[3] = AppData.ClampMin(apdat_.save_.lngs[3] - 3600000L, 0L);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 3600000L;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // Day steps are 86,400,000 ms, with the same floor at 0.
                            apdat_.save_.lngs[3] = AppData.ClampMin(apdat_.save_.lngs[3] - 86400000L, 0L);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.lngs[3] = apdat_.save_.lngs[3] + 86400000L;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // Funds move in steps of 100,000 and never drop below 0.
                            apdat_.save_.lngs[0x0] = AppData.ClampMin(apdat_.save_.lngs[0x0] - 100000, 0L);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.lngs[0x0] = apdat_.save_.lngs[0x0] + 100000;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // Research points move by 10, with a floor at 0.
                            apdat_.save_.ints[21] = AppData.ClampMin(apdat_.save_.ints[21] - 10, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[21] = apdat_.save_.ints[21] + 10;
                        }
                    }
                    if (select_ == idx++) {
                        int medal = 0;
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            medal = -1000;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            medal = 1000;
                        }
                        if (medal < 0) {
                            // A decrease is capped at the current medal count so the total cannot
                            // go negative; with 300 medals, LEFT asks AddMedal for -300 instead of
                            // -1000. If LEFT and RIGHT both fire in one frame, RIGHT wins.
                            medal = AppData.ClampMin(medal, -apdat_.GetMedal());
                        }
                        if (medal != 0) {
                            apdat_.AddMedal(medal, 0);
                        }
                    }
                    if (select_ == idx++) {
                        int count = 0;
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            count = -10;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            count = 10;
                        }
                        if (count != 0) {
                            // Moves the value by 10 and clamps it at 0; the next row does the same
                            // for ints[153].
                            apdat_.save_.ints[150] = AppData.ClampMin(apdat_.save_.ints[150] + count, 0);
                        }
                    }
                    if (select_ == idx++) {
                        int count = 0;
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            count = -10;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            count = 10;
                        }
                        if (count != 0) {
                            apdat_.save_.ints[153] = AppData.ClampMin(apdat_.save_.ints[153] + count, 0);
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // The year has only a floor at 0, while the month is held within 0..11
                            // by the clamps on both sides.
                            apdat_.save_.ints[0] = AppData.ClampMin(apdat_.save_.ints[0] - 1, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[0] = apdat_.save_.ints[0] + 1;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            apdat_.save_.ints[1] = AppData.ClampMin(apdat_.save_.ints[1] - 1, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[1] = AppData.ClampMax(apdat_.save_.ints[1] + 1, 11);
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // addRank_ never drops below 0, and the rank itself does not change
                            // until Finish calls RankUp.
                            addRank_ = AppData.ClampMin(addRank_ - 1, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            addRank_ = addRank_ + 1;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // Adding Length before taking % keeps the index non-negative when it
                            // wraps. For example, with 12 bonuses, LEFT from 0 gives (0 - 1 + 12)
                            // % 12 = 11.
                            rankBonusIndex_ = (rankBonusIndex_ - 1 + rankBonusList_.Length) % rankBonusList_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            rankBonusIndex_ = (rankBonusIndex_ + 1 + rankBonusList_.Length) % rankBonusList_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            RankBonusData r = rankBonusList_[rankBonusIndex_];
                            // A bonus already in state 1 is not executed again.
                            if (r.state_ == 0) {
                                r.Execute(true);
                                ShowText(texts[select_][0]);
                            }
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            apdat_.save_.ints[113] = AppData.ClampMin(apdat_.save_.ints[113] - 1, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            // The atlas level stays within 0..3, the range of the level-name table
                            // in GetText.
                            apdat_.save_.ints[113] = AppData.ClampMax(apdat_.save_.ints[113] + 1, 3);
                        }
                    }
                    if (select_ == idx++) {
                        int[] frameRates = new int[] { 20, 30, 60, 120 };
                        // The stored rate is mapped to its slot in frameRates, stepped and written
                        // back as a rate. For example, 30 with RIGHT becomes 60, while 120 stays
                        // at 120.
                        int rateIdx = ArrayUtil.Search(frameRates, apdat_.save_.ints[116]);
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            rateIdx = AppData.ClampMin(rateIdx - 1, 0);
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            rateIdx = AppData.ClampMax(rateIdx + 1, frameRates.Length - 1);
                        }
                        apdat_.save_.ints[116] = frameRates[rateIdx];
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // LEFT stores 1, shown as OFF, and RIGHT stores 0, shown as ON; the
                            // next two rows use the same encoding.
                            apdat_.save_.ints[117] = 1;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[117] = 0;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            apdat_.save_.ints[118] = 1;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[118] = 0;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            apdat_.save_.ints[119] = 1;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            apdat_.save_.ints[119] = 0;
                        }
                    }
                    if (select_ == idx++) {
                        ChipModel chip = apdat_.chipModels_[5];
                        // The flag is set or cleared on chip models 5 and 6 together on every
                        // frame this row is selected. Without a key press both simply keep chip
                        // 5's current state.
                        int staticProp = chip.Check(32768L) ? 0 : 1;
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            staticProp = 0;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            staticProp = 1;
                        }
                        if (staticProp == 0) {
                            apdat_.chipModels_[6].flag_ = BitUtil.On(apdat_.chipModels_[6].flag_, 32768L);
                            apdat_.chipModels_[5].flag_ = BitUtil.On(apdat_.chipModels_[5].flag_, 32768L);
                        } else {
                            apdat_.chipModels_[6].flag_ = BitUtil.Off(apdat_.chipModels_[6].flag_, 32768L);
                            apdat_.chipModels_[5].flag_ = BitUtil.Off(apdat_.chipModels_[5].flag_, 32768L);
                        }
                    }
                    if (select_ == idx++) {
                        int bananaStep = 0;
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            bananaStep = -1;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            bananaStep = 1;
                        }
                        // Stock rises by one on RIGHT, and falls by one on LEFT only while it is
                        // above zero.
                        if (bananaStep > 0) {
                            apdat_.itemData_[200].AddStock(1);
                        }
                        if (bananaStep < 0 && apdat_.itemData_[200].GetStock() > 0) {
                            apdat_.itemData_[200].SubStock(1);
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            getCarIndex_ = (getCarIndex_ - 1 + carList_.Length) % carList_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            getCarIndex_ = (getCarIndex_ + 1 + carList_.Length) % carList_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            Car car = apdat_.CreateCar(carList_[getCarIndex_]);
                            // When the garage is full, its last car is replaced instead of the
                            // garage growing past GetCarMax. A kit of the new car is also added to
                            // the store.
                            if (apdat_.garage_.Count < apdat_.GetCarMax()) {
                                apdat_.garage_.Add(car);
                            } else {
                                apdat_.garage_[apdat_.garage_.Count - 1] = car;
                            }
                            Store.GetInstance().Add(new CarKit(car));
                            text_ = car.name_;
                            wait_ = 20;
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            mecSkillIndex_ = (mecSkillIndex_ - 1 + mecSKillList_.Length) % mecSKillList_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            mecSkillIndex_ = (mecSkillIndex_ + 1 + mecSKillList_.Length) % mecSKillList_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            SkillData skill = mecSKillList_[mecSkillIndex_];
                            // The command goes to the first mechanic of group 0, looked up by id,
                            // and the form then closes through Pop.
                            int id = ((JInteger)apdat_.groups_[0].mechanic_.ElementAt(0)).IntValue();
                            if (skill.id_ == 113) {
                                apdat_.SearchHuman(id).AddCommandHeapUp();
                            }
                            if (skill.id_ == 116) {
                                apdat_.SearchHuman(id).AddCommandHeal();
                            }
                            if (skill.id_ == 117) {
                                apdat_.SearchHuman(id).AddCommandStudy();
                            }
                            return Pop();
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // On receives int.MaxValue, a value with all 31 low bits set.
                        apdat_.On(int.MaxValue);
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.carData_.Length; i++) {
                            if (apdat_.carData_[i] != null) {
                                apdat_.carData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    // Besides unlocking, each part type adds one copy with a random feature to the
                    // store.
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.partsData_.Length; i++) {
                            if (apdat_.partsData_[i] != null) {
                                apdat_.partsData_[i].ChangeState(1);
                                Parts parts = new Parts(apdat_.partsData_[i], null);
                                parts.SetRandomFeature();
                                Store.GetInstance().Add(parts, true);
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.entryData_.Length; i++) {
                            if (apdat_.entryData_[i] != null) {
                                apdat_.entryData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                        // The entry row sets bit 1 of ints[6]; the sponsor and building rows both
                        // set bit 2.
                        apdat_.save_.ints[6] |= 1;
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.sponsorData_.Length; i++) {
                            if (apdat_.sponsorData_[i] != null) {
                                apdat_.sponsorData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                        apdat_.save_.ints[6] |= 2;
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.chipModels_.Length; i++) {
                            // Only chip models with flag 128 are switched on, and each of them
                            // also gets one stock.
                            if (apdat_.chipModels_[i] != null && apdat_.chipModels_[i].Check(128L)) {
                                apdat_.chipModels_[i].ChangeState(1);
                                apdat_.chipModels_[i].PushStock(1, 0, String.Empty);
                            }
                        }
                        ShowText(texts[select_][0]);
                        apdat_.save_.ints[6] |= 2;
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.licenseData_.Length; i++) {
                            if (apdat_.licenseData_[i] != null) {
                                apdat_.licenseData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.driveData_.Length; i++) {
                            if (apdat_.driveData_[i] != null) {
                                apdat_.driveData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.technologyData_.Length; i++) {
                            if (apdat_.technologyData_[i] != null) {
                                apdat_.technologyData_[i].ChangeState(1);
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        ChangeState(STATE_CHARA);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        car_ = 0;
                        ChangeState(STATE_CAR);
                    }
                    // Adds 10 to specks 0, 1 and 2 and to the durability of every garage car. The
                    // message stays for 5 draws instead of ShowText's 20.
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.garage_.Count; i++) {
                            apdat_.garage_[i].speck_[(1)] += 10;
                            apdat_.garage_[i].speck_[(2)] += 10;
                            apdat_.garage_[i].speck_[(0)] += 10;
                            apdat_.garage_[i].durability_ += 10;
                        }
                        text_ = "全マシンを+10強化しました";
                        wait_ = 5;
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        Store store = Store.GetInstance();
                        // Store adjustment is turned off while the items are added and turned back
                        // on afterwards. Only items of category 0, 10 or 13 get one each.
                        store.SetAdjustEnable(false);
                        for (int i = 0; i < apdat_.itemData_.Length; i++) {
                            ItemData item = apdat_.itemData_[i];
                            if (item == null) {
                                continue;
                            }
                            if (item.category_ == 0 || item.category_ == 13 || item.category_ == 10) {
                                store.Add(apdat_.itemData_[i], 1);
                            }
                        }
                        store.SetAdjustEnable(true);
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        ChangeState(STATE_COURSE);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Stops at the first flag-128 character whose RandomGift returns a pack,
                        // so each press queues at most one audience gift.
                        foreach (Character chara in apdat_.characters_) {
                            if (chara != null && chara.Check(128L)) {
                                DataPack pack = chara.RandomGift();
                                if (pack == null) {
                                    continue;
                                }
                                apdat_.audienceGifts_.Add(new object[] { chara.id_, pack });
                                break;
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Each resource is filled by adding the gap to its maximum, and is skipped
                        // when that maximum is 0. Every garage car also gets full nitro and full
                        // KERS capacity.
                        if (apdat_.GetFuelMax() > 0) {
                            apdat_.AddFuel(apdat_.GetFuelMax() - apdat_.GetFuel());
                        }
                        if (apdat_.GetNitroMax() > 0) {
                            apdat_.AddNitro(apdat_.GetNitroMax() - apdat_.GetNitro(), true);
                        }
                        if (apdat_.GetGrainMax() > 0) {
                            apdat_.AddGrain(apdat_.GetGrainMax() - apdat_.GetGrain(), true);
                        }
                        foreach (Car car in apdat_.garage_) {
                            if (car == null) {
                                continue;
                            }
                            car.nitro_ = car.GetNitroMax();
                            car.kers_ = car.GetKersCapacity();
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        ChangeState(STATE_PARTS);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // The terrain probe starts at the centre of the screen.
                        terrainPointX_ = view_.GetGameWidth() / 2;
                        terrainPointY_ = view_.GetGameHeight() / 2;
                        ChangeState(STATE_TERRAIN);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        apdat_.itemData_[92].AddShopSale(true, 1);
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        apdat_.frmGame_.MovingMode();
                        return Pop();
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Counts the sale entries across all rank bonuses that unpack to item 92
                        // or 124 (pack type 4). ExtentionMode receives twice that count, so three
                        // such sales give 6.
                        int superKnowledgeCount = 0;
                        foreach (RankBonusData rankBonus in apdat_.rankBonusData_) {
                            if (rankBonus == null) {
                                continue;
                            }
                            for (int j = 0; j < rankBonus.sales_.Length; j++) {
                                int id = rankBonus.sales_[j][0];
                                DataPack pack = apdat_.UnpackElements(id);
                                if (pack != null && pack.type_ == 4) {
                                    ItemData item = pack.Get<ItemData>();
                                    if (item.id_ == 92 || item.id_ == 124) {
                                        superKnowledgeCount++;
                                    }
                                }
                            }
                        }
                        apdat_.frmGame_.ExtentionMode(superKnowledgeCount * 2);
                        return Pop();
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        ChangeState(STATE_SKILL);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (EntryData entry in apdat_.entryData_) {
                            if (entry == null) {
                                continue;
                            }
                            // Only type-0 entries in state 1 gain a championship and an entry
                            // count, and get highRank_ 0 and levelupPossible_ set.
                            if (entry.type_ == 0 && entry.state_ == 1) {
                                entry.championCount_++;
                                entry.entryCount_++;
                                entry.highRank_ = 0;
                                entry.levelupPossible_ = true;
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (Car car in apdat_.garage_) {
                            if (car == null) {
                                continue;
                            }
                            // Leaves every garage car at durability 1.
                            car.durability_ = 1;
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Every body style and every part type gets grade limit 3, and then bit
                        // 262144 is passed to On.
                        foreach (BodyStyleData bodyStyle in apdat_.bodyStyleData_) {
                            if (bodyStyle != null) {
                                bodyStyle.gradeLimit_ = 3;
                            }
                        }
                        foreach (PartsTypeData partsType in apdat_.partsTypeData_) {
                            if (partsType != null) {
                                partsType.gradeLimit_ = 3;
                            }
                        }
                        apdat_.On(262144);
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (DataPack pack in apdat_.store_.stock_) {
                            if (pack == null || pack.type_ != 1) {
                                continue;
                            }
                            Parts parts = pack.Get<Parts>();
                            // Parts in type-1 store packs and parts fitted to garage cars each go
                            // up one grade while below 5, so 5 is the ceiling.
                            if (parts != null && parts.grade_ < 5) {
                                parts.SetGrade(parts.grade_ + 1);
                            }
                        }
                        foreach (Car car in apdat_.garage_) {
                            if (car == null) {
                                continue;
                            }
                            foreach (Parts parts in car.parts_) {
                                if (parts != null && parts.grade_ < 5) {
                                    parts.SetGrade(parts.grade_ + 1);
                                }
                            }
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        for (int i = 0; i < apdat_.licenseData_.Length; i++) {
                            LicenseData licenseData = apdat_.licenseData_[i];
                            // Each press handles only the first license not in state 2, by pushing
                            // a license-acquire sub-form. When no such license remains, a message
                            // is shown instead.
                            if (licenseData != null && licenseData.state_ != 2) {
                                SubForm subForm = new SubForm(SubForm.TYPE_LICENSE_ACQUIRE);
                                subForm.license_ = licenseData;
                                return Push(subForm);
                            }
                        }
                        ShowText("全部獲得してます");
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // Cycles through 0, 1 and 2 with wrap-around, shown as 1/3 to 3/3.
                            offscreenMode_ = (offscreenMode_ - 1 + 3) % 3;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            offscreenMode_ = (offscreenMode_ + 1 + 3) % 3;
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Every entry in aubItemData_ gets one stock; the loop assumes no null
                        // slots.
                        for (int i = 0; i < apdat_.aubItemData_.Length; i++) {
                            apdat_.aubItemData_[i].AddStock(1);
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Takes a snapshot of the non-null garage cars. The reinforcement screen
                        // indexes this array, so it is entered only when the array is not empty.
                        List<Car> v = new List<Car>();
                        foreach (Car car in apdat_.garage_) {
                            if (car == null) {
                                continue;
                            }
                            v.Add(car);
                        }
                        reinforceCarList_ = v.ToArray();
                        reinforceIndex_ = 0;
                        select2_ = 0;
                        frame_ = 0;
                        reinforceSpecks_ = new int[4];
                        if (reinforceCarList_.Length > 0) {
                            ChangeState(STATE_CAR_REINFORCE);
                        } else {
                            ShowText("車がありません");
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (Car car in apdat_.garage_) {
                            if (car == null) {
                                continue;
                            }
                            // Sets specks 1, 2 and 3 to 2000 and speck 18 to 100 on every garage
                            // car.
                            car.speck_[1] = 2000;
                            car.speck_[2] = 2000;
                            car.speck_[3] = 2000;
                            car.speck_[18] = 100;
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        List<Parts> v = new List<Parts>();
                        foreach (DataPack pack in Store.GetInstance().stock_) {
                            if (pack != null && pack.type_ == 1) {
                                v.Add(pack.Get<Parts>());
                            }
                        }
                        reinforcePartsList_ = v.ToArray();
                        reinforceIndex_ = 0;
                        select2_ = 0;
                        frame_ = 0;
                        // Allocates ten delta slots, one per performance entry shown on the parts
                        // reinforcement screen.
                        reinforceSpecks_ = new int[10];
                        if (reinforcePartsList_.Length > 0) {
                            ChangeState(STATE_PARTS_REINFORCE);
                        } else {
                            ShowText("パーツがありません");
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Reads course_info.txt from the map archive and builds CSV reports of
                        // every course page. Each line is tab-separated: course id, reverse flag,
                        // night-light flag, terrain shares per page, ground-kind amounts per page,
                        // distances per page and bend counts per page. The first three fields go
                        // through int.Parse, which throws on a blank or non-numeric value.
                        RecordStore store = RecordStore.OpenRecordStore(1);
                        JarInflater jar = new JarInflater("map");
                        String[] lines = JString.New(jar.GetData("course_info.txt")).Split('\n');
                        jar.Close();
                        store.CloseRecordStore();
                        store = null;
                        List<int[]> rows = new List<int[]>();
                        String[] kindNames = new String[] { "道路", "土", "草", "砂", "雪", "凍結", "水", "溶岩", "牧場", "砂礫", "濡れ" };
                        // The first report has one CSV row per page, with the course id written
                        // only on page 0.
                        String csv = "\"ID\",\"ステージ\",\"逆走/照明\",\"路面\",\"ｵﾝ/ｵﾌ/凍\",\"距離\",\"カーブ\",\"強カーブ\"\n";
                        for (int line = 0; line < lines.Length; line++) {
                            String[] fields = lines[line].Split('\t');
                            int fieldIdx = 0;
                            int course = int.Parse(fields[fieldIdx++]);
                            bool reverse = (int.Parse(fields[fieldIdx++]) == 1);
                            bool nightLight = (int.Parse(fields[fieldIdx++]) == 1);
                            // Fields 3 to 6 hold per-page arrays decoded by main.Util. Index p of
                            // each belongs to page p, which the later report matches against a
                            // circuit's stage_.
                            int[][] terrain = main.Util.GetInt2Array(fields[fieldIdx++]);
                            int[][] terrain2 = main.Util.GetInt2Array(fields[fieldIdx++]);
                            int[] distances = main.Util.GetIntArray(fields[fieldIdx++]);
                            int[][] bends = main.Util.GetInt2Array(fields[fieldIdx++]);
                            for (int page = 0; page < distances.Length; page++) {
                                if (page == 0) {
                                    csv += "\"" + course + "\"";
                                } else {
                                    csv += "\"\"";
                                }
                                int mainTerrain = -1;
                                for (int terrainIdx = 0; terrainIdx < terrain[page].Length; terrainIdx++) {
                                    // Picks the index of the largest terrain share. Because the
                                    // test is a strict >, the first one wins a tie, so {40, 40,
                                    // 20} gives 0.
                                    if (mainTerrain == -1 || terrain[page][terrainIdx] > terrain[page][mainTerrain]) {
                                        mainTerrain = terrainIdx;
                                    }
                                }
                                String roadName = AppData.ROADNAMES[mainTerrain];
                                csv += ",\"" + page + "\",\"" + (reverse ? "○" : "×") + "/" + (nightLight ? "○" : "×") + "\",";
                                // Terrain cells print only the first three shares, so every page
                                // needs at least three terrain values. Distances go through Comma
                                // before the m suffix.
                                csv += "\"" + roadName + "\",\"" + terrain[page][0] + "/" + terrain[page][1] + "/" + terrain[page][2] + "\",\"" + Comma(distances[page]) + "m\",\"" + bends[page][0] + "\",\"" + bends[page][1] + "\"\n";
                            }
                            csv += "\n";
                            // This pass builds one numeric row per page for the reports below.
                            for (int page = 0; page < distances.Length; page++) {
                                int[][] rateTerrain = new int[terrain[page].Length][];
                                for (int i = 0; i < rateTerrain.Length; i++) {
                                    rateTerrain[i] = new int[] { i, terrain[page][i] };
                                }
                                // Descending bubble sort of [index, share] pairs. Swapping only on
                                // < keeps ties in index order, and at least two terrain values are
                                // needed for the sub-terrain check.
                                for (int i = 0; i < rateTerrain.Length - 1; i++) {
                                    for (int j = rateTerrain.Length - 1; j > i; j--) {
                                        int[] p1 = rateTerrain[j - 1];
                                        int[] p2 = rateTerrain[j];
                                        if (p1[1] < p2[1]) {
                                            main.Util.ArrayChange(rateTerrain, j - 1, j);
                                        }
                                    }
                                }
                                int mainTerrain = rateTerrain[0][0];
                                int mainTerrainRate = rateTerrain[0][1];
                                int subTerrain = -1;
                                int subTerrainRate = 0;
                                // A second terrain counts only when its share is 30 or more;
                                // otherwise subTerrain stays at -1 and prints as an empty cell.
                                if (rateTerrain[1][1] >= 30) {
                                    subTerrain = rateTerrain[1][0];
                                    subTerrainRate = rateTerrain[1][1];
                                }
                                int[][] rateKinds = new int[terrain2[page].Length][];
                                // Ground-kind amounts are turned into integer percentages of their
                                // sum, truncated: {60, 30, 10} gives 60, 30, 10, and {1, 1, 1}
                                // gives 33 each. The sum must not be 0.
                                int kindTotal = main.Util.Sum(terrain2[page]);
                                for (int i = 0; i < rateKinds.Length; i++) {
                                    rateKinds[i] = new int[] { i, terrain2[page][i] * 100 / kindTotal };
                                }
                                for (int i = 0; i < rateKinds.Length - 1; i++) {
                                    for (int j = rateKinds.Length - 1; j > i; j--) {
                                        int[] p1 = rateKinds[j - 1];
                                        int[] p2 = rateKinds[j];
                                        if (p1[1] < p2[1]) {
                                            main.Util.ArrayChange(rateKinds, j - 1, j);
                                        }
                                    }
                                }
                                int mainKind = rateKinds[0][0];
                                int mainKindRate = rateKinds[0][1];
                                int subKind = -1;
                                int subKindRate = 0;
                                if (rateKinds[1][1] >= 30) {
                                    subKind = rateKinds[1][0];
                                    subKindRate = rateKinds[1][1];
                                }
                                // The score weighs the second bend count three times and scales by
                                // 16,000 over a length term. For example, bends 10 and 5 over
                                // 13,000 m give (10 + 15) * 16000 / (10000 + 1000) = 36. Long
                                // arithmetic keeps the product from overflowing int.
                                int score = (int)((((bends[page][0] + bends[page][1] * 3L) * 16000L) / (10000 + (distances[page] - 10000L) / 3)));
                                // Row layout: 0 course, 1 page, 2 distance, 3 score, 4 and 5 main
                                // terrain and share, 6 and 7 sub-terrain and share, 8 to 11 main
                                // and sub kind with rates, 12 reverse, 13 night light.
                                rows.Add(new int[] { course, page, distances[page], score, mainTerrain, mainTerrainRate, subTerrain, subTerrainRate, mainKind, mainKindRate, subKind, subKindRate, reverse ? 1 : 0, nightLight ? 1 : 0 });
                            }
                        }
                        // The first report is always logged, and is written as a Shift_JIS file
                        // only in the Unity editor.
                        Log.Info(csv, null);
                        if (Config.UNITY_EDITOR) {
                            Storage.Write(1, false, "サーキット情報.csv", StringEx.GetBytes(csv, "Shift_Jis"));
                        }
                        csv = "\"ｸﾞﾙｰﾌﾟ\",\"ｻｰｷｯﾄ\",\"距離\",\"傾向\",\"ﾒｲﾝｸﾞﾘｯﾌﾟ\",\"ｻﾌﾞｸﾞﾘｯﾌﾟ\",\"ﾒｲﾝ地質\",\"ｻﾌﾞ地質\",\"逆走/照明\"";
                        List<int[]>[] byMainTerrain = new List<int[]>[4];
                        for (int q = 0; q < byMainTerrain.Length; q++) {
                            byMainTerrain[q] = new List<int[]>();
                            for (int line = 0; line < rows.Count; line++) {
                                if (rows[line][4] == q) {
                                    byMainTerrain[q].Add(rows[line]);
                                }
                            }
                            for (int i = 0; i < byMainTerrain[q].Count - 1; i++) {
                                for (int j = byMainTerrain[q].Count - 1; j > i; j--) {
                                    int[] p1 = byMainTerrain[q][j - 1];
                                    int[] p2 = byMainTerrain[q][j];
                                    if (p1[2] > p2[2]) {
                                        main.Util.ArrayChange(byMainTerrain[q], j - 1, j);
                                    }
                                }
                            }
                            csv += "\n";
                            csv += "\"" + CarData.SPECKNAMES[22 + q] + "\"";
                            foreach (int[] row in byMainTerrain[q]) {
                                foreach (CircuitData circuit in apdat_.circuitData_) {
                                    if (circuit == null) {
                                        continue;
                                    }
                                    if (circuit.course_ == row[0] && circuit.stage_ == row[1]) {
                                        csv += "\n";
                                        csv += "\"" + circuit.course_ + "\",\"" + circuit.name_ + "\",\"" + Comma(row[2]) + "m\",\"" + row[3] + "\"";
                                        csv += ",\"" + ((row[4] == -1) ? String.Empty : CarData.SPECKNAMES[22 + row[4]] + " " + row[5] + "%") + "\"";
                                        csv += ",\"" + ((row[6] == -1) ? String.Empty : CarData.SPECKNAMES[22 + row[6]] + " " + row[7] + "%") + "\"";
                                        csv += ",\"" + ((row[8] == -1) ? String.Empty : kindNames[row[8]] + " " + row[9] + "%") + "\"";
                                        csv += ",\"" + ((row[10] == -1) ? String.Empty : kindNames[row[10]] + " " + row[11] + "%") + "\"";
                                        csv += ",\"" + ((row[12] == 1) ? "○" : "×") + "/" + ((row[13] == 1) ? "○" : "×") + "\"";
                                    }
                                }
                            }
                        }
                        // The final report has one line per row that matches a circuit by course
                        // and stage, giving the name, score, and terrain and kind shares. It too
                        // is written only in the editor.
                        csv = String.Empty;
                        for (int i = 0; i < rows.Count; i++) {
                            int course = rows[i][0];
                            int page = rows[i][1];
                            foreach (CircuitData circuit in apdat_.circuitData_) {
                                if (circuit == null) {
                                    continue;
                                }
                                if (circuit.course_ == course && circuit.stage_ == page) {
                                    int[] row = rows[i];
                                    csv += "\n";
                                    csv += "\"" + circuit.name_ + "\",\"" + row[3] + "\"";
                                    csv += ",\"" + ((row[4] == -1) ? String.Empty : CarData.SPECKNAMES[22 + row[4]] + " " + row[5] + "%") + "\"";
                                    csv += ",\"" + ((row[6] == -1) ? String.Empty : CarData.SPECKNAMES[22 + row[6]] + " " + row[7] + "%") + "\"";
                                    csv += ",\"" + ((row[8] == -1) ? String.Empty : kindNames[row[8]] + " " + row[9] + "%") + "\"";
                                    csv += ",\"" + ((row[10] == -1) ? String.Empty : kindNames[row[10]] + " " + row[11] + "%") + "\"";
                                }
                            }
                        }
                        if (Config.UNITY_EDITOR) {
                            Storage.Write(1, false, "サーキット情報2.csv", StringEx.GetBytes(csv, "Shift_Jis"));
                        }
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        List<String[]> v = new List<String[]>();
                        // The queue starts with stage 0 of factory00 to factory02, followed by
                        // every stage of every course found. For example, courses_ holding (3, 2)
                        // gives five entries, the last two being course03 stages 0 and 1.
                        for (int i = 0; i < 3; i++) {
                            String key = "factory" + StringUtil.FormatString("" + i, 2, '0');
                            v.Add(new String[] { key, "" + 0 });
                        }
                        for (int j = 0; j < courses_.Count; j++) {
                            String key = "course" + StringUtil.FormatString("" + courses_[j].Key, 2, '0');
                            for (int i = 0; i < courses_[j].Value; i++) {
                                v.Add(new String[] { key, "" + i });
                            }
                        }
                        makeAtlasList_ = v.ToArray();
                        makeAtlasCount_ = 0;
                        circuitAudiences_ = String.Empty;
                        ChangeState(STATE_MAKEATLAS);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        apdat_.frmGame_.AppearChindon();
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // This row needs a car: the first garage car and group 0's driver make up
                        // entry 9's winning record.
                        if (apdat_.garage_.Count <= 0) {
                            ShowText("車がありません");
                            return true;
                        }
                        apdat_.entryData_[9].winningRecord_ = new CarRecord(CarRecord.Type.Entry, apdat_.garage_[0], apdat_.groups_[0].GetDriver());
                        // Chip model 241 gets one stock and is switched to state 1.
                        apdat_.chipModels_[241].PushStock(1, 0, String.Empty);
                        apdat_.chipModels_[241].ChangeState(1);
                        ShowText(texts[select_][0]);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        if (apdat_.garage_.Count <= 0) {
                            ShowText("車がありません");
                            return true;
                        }
                        // There are three paths. When entry 0 has never levelled up and entry 9 is
                        // not in state 4, an entry 9 in state 1 is marked won on its own;
                        // otherwise every main grand prix except 9 is marked won, 9 gets
                        // Find(true), and bit 1 is set. In every other case only the main grand
                        // prix entries in state 1 are marked won. Each path closes the form.
                        if (apdat_.entryData_[0].levelupCount_ == 0 && apdat_.entryData_[9].state_ != 4) {
                            if (apdat_.entryData_[9].state_ == 1) {
                                apdat_.entryData_[9].highRank_ = 0;
                                apdat_.entryData_[9].championCount_ = 1;
                                apdat_.entryData_[9].ChangeState(4);
                                ShowText("マスターグランプリを優勝済みにしました");
                                return Pop();
                            }
                            foreach (EntryData entry in apdat_.mainGrandprix_) {
                                if (entry.id_ != 9) {
                                    entry.highRank_ = 0;
                                    entry.championCount_ = 1;
                                    entry.ChangeState(4);
                                } else {
                                    entry.Find(true);
                                }
                            }
                            apdat_.On(1);
                            apdat_.UpdatePromoGrandprix();
                            return Pop();
                        }
                        foreach (EntryData entry in apdat_.mainGrandprix_) {
                            if (entry.state_ == 1) {
                                entry.highRank_ = 0;
                                entry.championCount_ = 1;
                                entry.ChangeState(4);
                            }
                        }
                        apdat_.UpdatePromoGrandprix();
                        return Pop();
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // select_ and scrollValue_ are zeroed before ChangeState, so this screen's
                        // list starts at the top. Its back key closes the whole form rather than
                        // returning to the main list.
                        apdat_.UpdateLimitedLottery();
                        select_ = 0;
                        scrollValue_ = 0;
                        ChangeState(STATE_LIMITED_LOTTERY);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        car_ = 0;
                        ChangeState(STATE_SRANK_CAR);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        car_ = 0;
                        ChangeState(STATE_CAR_CHECK);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // As on the limited-content screen, the list starts at the top and the
                        // back key closes the whole form.
                        select_ = 0;
                        scrollValue_ = 0;
                        ChangeState(STATE_GIFT);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        ChangeState(STATE_CHARA_LVUP);
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            // The index wraps over all talks, and A opens the selected one as a
                            // talk form; the news and event rows below work the same way.
                            talkIndex_ = (talkIndex_ - 1 + main.AppData.talks_.Length) % main.AppData.talks_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            talkIndex_ = (talkIndex_ + 1 + main.AppData.talks_.Length) % main.AppData.talks_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            return Push(SubForm.MakeTalkForm(talkIndex_, null));
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            newsIndex_ = (newsIndex_ - 1 + apdat_.newsTexts_.Length) % apdat_.newsTexts_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            newsIndex_ = (newsIndex_ + 1 + apdat_.newsTexts_.Length) % apdat_.newsTexts_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            return Push(SubForm.MakeNews(newsIndex_, null));
                        }
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            evtIndex_ = (evtIndex_ - 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            evtIndex_ = (evtIndex_ + 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            return Push(SubForm.MakeEvent(apdat_.eventMsgs_[evtIndex_], null));
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Two sub-forms are pushed back to back, and each gets the same list A.
                        SubForm subForm = new SubForm(60);
                        subForm.list1_ = charactersA_;
                        Push(subForm);
                        subForm = new SubForm(175);
                        subForm.list1_ = charactersA_;
                        Push(subForm);
                        return true;
                    }
                    if (select_ == idx++) {
                        // ints[100] is cleared on every frame this row is selected. It is set to 1
                        // only just before the alias talk form opens, together with ints[8]
                        // holding the character id.
                        apdat_.save_.ints[0x64] = 0;
                        if (charactersB_.Length > 0) {
                            if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                                charaIndex_ = (charaIndex_ - 1 + charactersB_.Length) % charactersB_.Length;
                            }
                            if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                                charaIndex_ = (charaIndex_ + 1 + charactersB_.Length) % charactersB_.Length;
                            }
                            if (canvas_.CheckKeyPulse(KeyCode.A)) {
                                Character chara = apdat_.characters_[charactersB_[charaIndex_]];
                                // A character with an alias opens talk 239 with the alias and
                                // omit_ joined by a tab. A character with an organization shows it
                                // prefixed by the localized From: label, and any other character
                                // shows a fixed test line.
                                if (chara.alsoKnownAs_.Length > 0) {
                                    apdat_.save_.ints[0x64] = 1;
                                    apdat_.save_.ints[8] = chara.id_;
                                    return Push(SubForm.MakeTalkForm(239, chara.alsoKnownAs_ + "\t" + chara.omit_));
                                } else if (chara.organization_.Length > 0) {
                                    return Push(SubForm.MakeTalkForm(chara.id_, LT("From:") + chara.organization_, String.Empty));
                                } else {
                                    return Push(SubForm.MakeTalkForm(chara.id_, "test", String.Empty));
                                }
                            }
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        List<int> v = new List<int>();
                        foreach (CarData car in apdat_.carData_) {
                            if (car != null) {
                                v.Add(car.id_);
                            }
                        }
                        SubForm subForm = new SubForm(142);
                        subForm.list1_ = v.ToArray();
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // For each body style index, the first car with that style is added to the
                        // store as a kit, so each style gets at most one kit.
                        for (int i = 0; i < apdat_.bodyStyleData_.Length; i++) {
                            foreach (CarData car in apdat_.carData_) {
                                if (car != null && car.bodyStyle_ == i) {
                                    CarKit kitCar = new CarKit(apdat_.CreateCar(car.id_));
                                    Store.GetInstance().Add(kitCar);
                                    break;
                                }
                            }
                        }
                        SubForm subForm = new SubForm(SubForm.TYPE_STORE);
                        subForm.arg1_ = 3;
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // The first non-null part is added once per feature index with that
                        // feature set. Then every part is added once more with its default
                        // feature.
                        foreach (PartsData parts in apdat_.partsData_) {
                            if (parts == null) {
                                continue;
                            }
                            for (int i = 0; i < apdat_.partsFeatureData_.Length; i++) {
                                Parts myParts = new Parts(parts, null);
                                myParts.feature_ = i;
                                Store.GetInstance().Add(myParts, true);
                            }
                            break;
                        }
                        foreach (PartsData parts in apdat_.partsData_) {
                            if (parts == null) {
                                continue;
                            }
                            Parts myParts = new Parts(parts, null);
                            Store.GetInstance().Add(myParts, true);
                        }
                        SubForm subForm = new SubForm(SubForm.TYPE_STORE);
                        subForm.arg1_ = 2;
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Category-1 items are switched to state 1. Other items, except names
                        // containing ﾜｯﾍﾟﾝ, go straight into the store when saleShop_ is -1 and
                        // onto their shop's sale list otherwise. Four shop sub-forms are then
                        // pushed, and with no return here Update carries on through the rows
                        // below.
                        apdat_.On(776);
                        foreach (ItemData item in apdat_.itemData_) {
                            if (item == null) {
                                continue;
                            }
                            if (item.category_ == 1) {
                                item.ChangeState(1);
                            } else {
                                if (item.name_.Contains("ﾜｯﾍﾟﾝ")) {
                                    continue;
                                }
                                if (item.saleShop_ == -1) {
                                    Store.GetInstance().Add(item, 1);
                                } else {
                                    item.AddShopSale(false, 1);
                                }
                            }
                        }
                        SubForm subForm = new SubForm(SubForm.TYPE_STORE);
                        subForm.arg1_ = 1;
                        Push(subForm);
                        subForm = new SubForm(SubForm.TYPE_ITEM_SHOP);
                        Push(subForm);
                        subForm = new SubForm(SubForm.TYPE_TREASURE_SHOP);
                        Push(subForm);
                        subForm = new SubForm(SubForm.TYPE_RESEARCH);
                        Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (LimitedLotteryData lottery in apdat_.limitedLotData_) {
                            if (lottery == null || lottery.startDay_ == -1) {
                                continue;
                            }
                            lottery.startDate_ = AppData.GetTimeMillis();
                            // Each dated lottery gets a window from now to one week later and is
                            // marked shown. The week is 7 * 24 * 60 * 60 * 1000 = 604,800,000 ms,
                            // which is within int range.
                            lottery.lastDate_ = lottery.startDate_ + 7 * 24 * 60 * 60 * 1000;
                            lottery.shown_ = true;
                        }
                        return Push(new SubForm(97));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (DriveData drive in apdat_.driveData_) {
                            if (drive == null) {
                                continue;
                            }
                            drive.ChangeState(1);
                        }
                        return Push(new SubForm(30));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (LicenseData license in apdat_.licenseData_) {
                            if (license == null) {
                                continue;
                            }
                            license.ChangeState(1);
                        }
                        return Push(new SubForm(124));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Passes 33554433 to On and switches every entry to state 1 before opening
                        // the race list in check mode.
                        apdat_.On(33554433);
                        foreach (EntryData entry in apdat_.entryData_) {
                            if (entry == null) {
                                continue;
                            }
                            entry.ChangeState(1);
                        }
                        SubForm subForm = new SubForm(122);
                        subForm.ltCheck_ = true;
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // A new entry copies entry 0's circuit table and puts the first listed
                        // circuit in slot [0][0]. The sub-form also receives the whole circuit
                        // list.
                        CircuitData circuit = apdat_.circuitData_[circuitList_[0]];
                        EntryData entry = apdat_.entryData_[0];
                        entry = new EntryData();
                        entry.type_ = 0;
                        entry.circuits_ = main.Util.ArrayCopy(apdat_.entryData_[0].circuits_);
                        entry.circuits_[0][0] = circuit.id_;
                        SubForm subForm = new SubForm(SubForm.TYPE_NEW_ENTRY);
                        subForm.entry_ = entry;
                        subForm.circuit_ = circuit;
                        subForm.list1_ = circuitList_;
                        subForm.ltCheck_ = true;
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        List<int> v = new List<int>();
                        foreach (ChipModel model in apdat_.chipModels_) {
                            // Only chip models with explanation text are listed, ordered by their
                            // sort_ values.
                            if (model == null || model.explain_ == null || model.explain_.Length <= 0) {
                                continue;
                            }
                            v.Add(model.id_);
                        }
                        ArrayUtil.Sort(v, (x, y) => (apdat_.chipModels_[x].sort_ - apdat_.chipModels_[y].sort_));
                        SubForm subForm = new SubForm(84);
                        subForm.list1_ = v.ToArray();
                        return Push(subForm);
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        return Push(new SubForm(176));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        foreach (TechnologyData technology in apdat_.technologyData_) {
                            if (technology == null) {
                                continue;
                            }
                            technology.ChangeState(1);
                        }
                        return Push(new SubForm(107));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        return Push(new SubForm(177));
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        return Push(new SubForm(178));
                    }
                    if (select_ == idx++) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            popupIndex_ = (popupIndex_ - 1 + POPUPMESSAGES.Length) % POPUPMESSAGES.Length;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            popupIndex_ = (popupIndex_ + 1 + POPUPMESSAGES.Length) % POPUPMESSAGES.Length;
                        }
                        if (canvas_.CheckKeyPulse(KeyCode.A)) {
                            // The popup queue is cleared first, so only the chosen message is
                            // shown.
                            apdat_.ClearPopupMessages();
                            apdat_.AddPopupMessage(0, POPUPMESSAGES[popupIndex_]);
                        }
                    }
                    if (select_ == idx++ && canvas_.CheckKeyPulse(KeyCode.A)) {
                        // Uses the first building of model 221 in the factory map, clears its
                        // sponsor to -1, and hands the sub-form every sponsor id.
                        Building building = apdat_.mapFactory_.modelBuildings_[221][0];
                        building.sponsor_ = -1;
                        List<int> v = new List<int>();
                        foreach (SponsorData sponsor in apdat_.sponsorData_) {
                            if (sponsor == null) {
                                continue;
                            }
                            v.Add(sponsor.id_);
                        }
                        SubForm subForm = new SubForm(27);
                        subForm.building_ = building;
                        subForm.list1_ = v.ToArray();
                        return Push(subForm);
                    }
                }
                // Runs on every main-screen frame, in PTW mode as well.
                apdat_.UpdatePopupMessage();
                if (canvas_.CheckKeyRepeat(KeyCode.UP)) {
                    // Wraps over the idx rows counted above. With 83 rows, UP from row 0 lands on
                    // 82 and DOWN from 82 lands on 0.
                    select_ = (select_ - 1 + idx) % idx;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.DOWN)) {
                    select_ = (select_ + 1 + idx) % idx;
                }
                int showMax = GetScrollShowMax();
                // Scroll follows the cursor. With showMax 20, select_ 25 and scroll 0, scroll
                // becomes 6, making row 25 the last visible row.
                if (select_ >= scrollValue_ + showMax) {
                    scrollValue_ = select_ - (showMax - 1);
                }
                if (select_ < scrollValue_) {
                    scrollValue_ = select_;
                }
                // The last page is then kept full. With 83 rows, showMax 20 and scroll 70, scroll
                // drops back to 63.
                while (scrollValue_ > 0 && texts.Length < scrollValue_ + showMax) {
                    scrollValue_--;
                }
                // On the main screen the back key closes the form.
                if (apdat_.IsPushSoftLabel(3)) {
                    return formMan_.Pop();
                }
            } else if (state_ == STATE_CHARA) {
                if (canvas_.CheckKeyRepeat(KeyCode.UP)) {
                    // This screen has two rows: 0 picks the character and 1 picks the colour 0..8.
                    select2_ = (select2_ - 1 + 2) % 2;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.DOWN)) {
                    select2_ = (select2_ + 1) % 2;
                }
                if (select2_ == 0) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        chara_ = (chara_ - 1 + charaList_.Length) % charaList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        chara_ = (chara_ + 1 + charaList_.Length) % charaList_.Length;
                    }
                }
                if (select2_ == 1) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        color_ = (color_ - 1 + 9) % 9;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        color_ = (color_ + 1 + 9) % 9;
                    }
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_BODY) {
                if (canvas_.CheckKeyRepeat(KeyCode.UP)) {
                    color_ = (color_ - 1 + 9) % 9;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.DOWN)) {
                    color_ = (color_ + 1 + 9) % 9;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.UP)) {
                    select2_ = (select2_ - 1 + 2) % 2;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.DOWN)) {
                    select2_ = (select2_ + 1) % 2;
                }
                if (select2_ == 0) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        headIndex_ = (headIndex_ - 1 + headList_.Length) % headList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        headIndex_ = (headIndex_ + 1 + headList_.Length) % headList_.Length;
                    }
                }
                if (select2_ == 1) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        bodyIndex_ = (bodyIndex_ - 1 + bodyList_.Length) % bodyList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        bodyIndex_ = (bodyIndex_ + 1 + bodyList_.Length) % bodyList_.Length;
                    }
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_CAR) {
                // The colour count is 9 for cars with flag 4 and 1 otherwise. Colour and grade are
                // clamped every frame, so switching to a car with fewer options keeps both in
                // range.
                CarData carData = apdat_.carData_[carList_[car_]];
                int colorMax = carData.Check(4L) ? 9 : 1;
                int gradeMax = carData.GetGradeNum();
                color_ = AppData.ClampMax(color_, colorMax - 1);
                grade_ = AppData.ClampMax(grade_, gradeMax - 1);
                // select2_ changes here only when a row is tapped (touch code 1376256), since this
                // screen has no UP/DOWN handling. Rows 0 to 7 match the eight rows Draw lists.
                if (select2_ == 0) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        car_ = (car_ - 1 + carList_.Length) % carList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        car_ = (car_ + 1 + carList_.Length) % carList_.Length;
                    }
                }
                if (select2_ == 1) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        color_ = (color_ - 1 + colorMax) % colorMax;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        color_ = (color_ + 1 + colorMax) % colorMax;
                    }
                }
                if (select2_ == 2) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        grade_ = (grade_ - 1 + gradeMax) % gradeMax;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        grade_ = (grade_ + 1 + gradeMax) % gradeMax;
                    }
                }
                if (select2_ == 3) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        tire_ = (tire_ - 1 + 3) % 3;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        tire_ = (tire_ + 1 + 3) % 3;
                    }
                }
                if (select2_ == 4) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        driver_ = (driver_ - 1 + driverList_.Length) % driverList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        driver_ = (driver_ + 1 + driverList_.Length) % driverList_.Length;
                    }
                }
                if (select2_ == 5) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        // LEFT and RIGHT both flip the toggle, so pressing both in one frame
                        // leaves it unchanged; brake and damage work the same way.
                        lamp_ = !lamp_;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        lamp_ = !lamp_;
                    }
                }
                if (select2_ == 6) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        brake_ = !brake_;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        brake_ = !brake_;
                    }
                }
                if (select2_ == 7) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        damage_ = !damage_;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        damage_ = !damage_;
                    }
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_COURSE) {
                if (select2_ == 0) {
                    int prevCourse = courseIndex_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        courseIndex_ = (courseIndex_ - 1 + courses_.Count) % courses_.Count;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        courseIndex_ = (courseIndex_ + 1 + courses_.Count) % courses_.Count;
                    }
                    // Changing the course returns the stage to 0, since the new course may have
                    // fewer stages.
                    if (prevCourse != courseIndex_) {
                        stageIndex_ = 0;
                    }
                }
                if (select2_ == 1) {
                    // A course whose archive reported no stages has nothing to pick here; Draw
                    // marks it as broken.
                    if (courses_[courseIndex_].Value > 0) {
                        if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                            stageIndex_ = (stageIndex_ - 1 + courses_[courseIndex_].Value) % courses_[courseIndex_].Value;
                        }
                        if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                            stageIndex_ = (stageIndex_ + 1 + courses_[courseIndex_].Value) % courses_[courseIndex_].Value;
                        }
                    }
                }
                if (select2_ == 2) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        timezoneIndex_ = (timezoneIndex_ - 1 + EntryData.TIMEZONENAMES.Length) % EntryData.TIMEZONENAMES.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        timezoneIndex_ = (timezoneIndex_ + 1 + EntryData.TIMEZONENAMES.Length) % EntryData.TIMEZONENAMES.Length;
                    }
                }
                if (select2_ == 3) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        weatherIndex_ = (weatherIndex_ - 1 + EntryData.WEATHERICONS.Length) % EntryData.WEATHERICONS.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        weatherIndex_ = (weatherIndex_ + 1 + EntryData.WEATHERICONS.Length) % EntryData.WEATHERICONS.Length;
                    }
                }
                if (canvas_.CheckKeyPulse(KeyCode.A)) {
                    // Starting a race requires, in order: a course with stages, a garage car in
                    // state 0, a group with a driver, and a circuit that matches the course and
                    // stage. The first three failures show a message for 20 draws, and a missing
                    // circuit shows a red toast.
                    if (courses_[courseIndex_].Value <= 0) {
                        text_ = "データが壊れています。保存しなおすと良いかも？";
                        wait_ = 20;
                        return true;
                    }
                    Car car = null;
                    for (int i = 0; i < apdat_.garage_.Count; i++) {
                        if (apdat_.garage_[i].state_ == 0) {
                            car = apdat_.garage_[i];
                            break;
                        }
                    }
                    if (car == null) {
                        text_ = "車がありません";
                        wait_ = 20;
                        return true;
                    }
                    int driverGroup = -1;
                    // driverGroup holds the group index, not a character id; it is written to ints[25]
                    // below.
                    for (int i = 0; i < apdat_.groups_.Length; i++) {
                        Group group = apdat_.groups_[i];
                        if (group == null) {
                            continue;
                        }
                        Character chara = group.GetDriver();
                        if (chara != null) {
                            driverGroup = i;
                            break;
                        }
                    }
                    if (driverGroup == -1) {
                        text_ = "ドライバーがいません";
                        wait_ = 20;
                        return true;
                    }
                    EntryData entry = null;
                    for (int i = 0; i < apdat_.entryData_.Length; i++) {
                        // The first entry with flag 1 is reused as the debug race entry.
                        if (apdat_.entryData_[i] != null && apdat_.entryData_[i].Check(1L)) {
                            entry = apdat_.entryData_[i];
                            break;
                        }
                    }
                    CircuitData circuit = null;
                    foreach (CircuitData c in apdat_.circuitData_) {
                        if (c == null) {
                            continue;
                        }
                        if (c.course_ == courses_[courseIndex_].Key && c.stage_ == stageIndex_) {
                            circuit = c;
                            break;
                        }
                    }
                    if (circuit == null) {
                        Toast.Add("失敗", Graphics.GetColorOfRGB(255, 0, 0));
                    } else {
                        // Clears the entry's record and gives AddFuel the full fuel maximum. Every
                        // garage car gets full nitro and durability equal to GetSpeck(0), and the
                        // entry's first circuit slot, time zone and weather are overwritten.
                        entry.ClearRecord();
                        apdat_.AddFuel(apdat_.GetFuelMax());
                        for (int i = 0; i < apdat_.garage_.Count; i++) {
                            Car refill = apdat_.garage_[i];
                            refill.nitro_ = refill.GetNitroMax();
                            refill.durability_ = refill.GetSpeck(0);
                        }
                        entry.nextCircuit_ = 0;
                        entry.record_.progress_ = 0;
                        entry.circuits_[0][0] = circuit.id_;
                        entry.circuits_[0][1] = timezoneIndex_;
                        entry.weathers_[0] = weatherIndex_;
                        // The entry id, driver group index and car id go to ints[24], [25] and
                        // [26], and ints[91] is zeroed before the race form replaces this one.
                        apdat_.save_.ints[(24)] = entry.id_;
                        apdat_.save_.ints[(25)] = driverGroup;
                        apdat_.save_.ints[(26)] = car.id_;
                        apdat_.save_.ints[(91)] = 0;
                        return formMan_.ChangeCurrentForm(apdat_.frmRace_, false);
                    }
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_PARTS) {
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_TERRAIN) {
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_SKILL) {
                // LEFT or RIGHT flips the debug_ flag of the skill under select_; select_ is set
                // by tapping a row (code 131072), and ChangeState starts it at 0.
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT) || canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                    SkillData skill = skillList_[select_];
                    skill.debug_ = !skill.debug_;
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_CAR_REINFORCE) {
                if (select2_ == 0) {
                    // Switching to another car clears the previous car's deltas.
                    int prevCarIndex = reinforceIndex_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        reinforceIndex_ = (reinforceIndex_ - 1 + reinforceCarList_.Length) % reinforceCarList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        reinforceIndex_ = (reinforceIndex_ + 1 + reinforceCarList_.Length) % reinforceCarList_.Length;
                    }
                    if (reinforceIndex_ != prevCarIndex) {
                        main.Util.ArrayInit(reinforceSpecks_, 0);
                    }
                }
                // The stats are read before any change, so the difference after SetGrade or
                // SetLevel can be shown.
                Car car = reinforceCarList_[reinforceIndex_];
                int topSpeed = car.GetSpeck(1);
                int acceleration = car.GetSpeck(2);
                int cornering = car.GetSpeck(3);
                int weight = car.GetSpeck(0);
                if (select2_ == 1) {
                    int reinforceGrade = car.grade_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        reinforceGrade = AppData.ClampMin(reinforceGrade - 1, 0);
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        // Grade stays within 0..gradeMax_ and level within 1..200, and each setter
                        // is called only when the value actually changes.
                        reinforceGrade = AppData.ClampMax(reinforceGrade + 1, car.GetData().gradeMax_);
                    }
                    if (reinforceGrade != car.grade_) {
                        car.SetGrade(reinforceGrade);
                    }
                }
                if (select2_ == 2) {
                    int reinforceLevel = car.level_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        reinforceLevel = AppData.ClampMin(reinforceLevel - 1, 1);
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        reinforceLevel = AppData.ClampMax(reinforceLevel + 1, 200);
                    }
                    if (reinforceLevel != car.level_) {
                        car.SetLevel(reinforceLevel);
                    }
                }
                // Deltas are stored in the order 1, 2, 3, 0, the order Draw lists them in, and
                // frame_ restarts so the +N labels show for 40 frames. For example, a top speed
                // rising from 150 to 158 stores 8 in slot 0.
                if (topSpeed != car.GetSpeck(1) || acceleration != car.GetSpeck(2) || cornering != car.GetSpeck(3) || weight != car.GetSpeck(0)) {
                    reinforceSpecks_[0] = car.GetSpeck(1) - topSpeed;
                    reinforceSpecks_[1] = car.GetSpeck(2) - acceleration;
                    reinforceSpecks_[2] = car.GetSpeck(3) - cornering;
                    reinforceSpecks_[3] = car.GetSpeck(0) - weight;
                    frame_ = 0;
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_PARTS_REINFORCE) {
                if (select2_ == 0) {
                    int prevPartsIndex = reinforceIndex_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        reinforceIndex_ = (reinforceIndex_ - 1 + reinforcePartsList_.Length) % reinforcePartsList_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        reinforceIndex_ = (reinforceIndex_ + 1 + reinforcePartsList_.Length) % reinforcePartsList_.Length;
                    }
                    if (reinforceIndex_ != prevPartsIndex) {
                        main.Util.ArrayInit(reinforceSpecks_, 0);
                    }
                }
                Parts parts = reinforcePartsList_[reinforceIndex_];
                PartsData partsData = parts.GetData();
                // Performance values are captured before any change. Slot i matches performance_
                // entry i, and since there are ten slots, a part may have at most ten entries.
                int[] performances = new int[partsData.performance_.Length];
                for (int i = 0; i < performances.Length; i++) {
                    performances[i] = parts.GetPerformance(partsData.performance_[i][0]);
                }
                int reinforceGrade = parts.grade_;
                int reinforceLevel = parts.level_;
                if (select2_ == 1) {
                    int grade = parts.grade_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        grade = AppData.ClampMin(grade - 1, 0);
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        grade = AppData.ClampMax(grade + 1, partsData.gradeMax_);
                    }
                    if (grade != parts.grade_) {
                        parts.SetGrade(grade);
                    }
                }
                if (select2_ == 2) {
                    int level = parts.level_;
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        level = AppData.ClampMin(level - 1, 1);
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        level = AppData.ClampMax(level + 1, 200);
                    }
                    if (level != parts.level_) {
                        // The level is written straight to the field, and its effect is measured
                        // by reading GetPerformance again.
                        parts.level_ = level;
                    }
                }
                if (reinforceGrade != parts.grade_ || reinforceLevel != parts.level_) {
                    for (int i = 0; i < performances.Length; i++) {
                        reinforceSpecks_[i] = parts.GetPerformance(partsData.performance_[i][0]) - performances[i];
                    }
                    frame_ = 0;
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_MAKEATLAS) {
                // Handles one queue entry per Update. A new map is loaded only when the name
                // differs from the previous entry's, so consecutive stages of one course reuse the
                // loaded map; string != compares by value.
                String[] atlasEntry = makeAtlasList_[makeAtlasCount_];
                if (makeAtlasCount_ == 0 || atlasEntry[0] != makeAtlasList_[makeAtlasCount_ - 1][0]) {
                    RecordStore store = null;
                    JarInflater jar = null;
                    try {
                        store = RecordStore.OpenRecordStore(1);
                        jar = new JarInflater("map");
                        // The record store and map archive stay open only while LoadMap reads, and
                        // both are closed in finally. The previous entry's map is disposed first.
                        if (makeAtlasCount_ > 0) {
                            apdat_.mapRace_.Dispose();
                        }
                        apdat_.mapRace_ = apdat_.LoadMap(atlasEntry[0] + ".mab", true, null);
                    } finally {
                        if (jar != null) {
                            jar.Close();
                        }
                        jar = null;
                        if (store != null) {
                            store.CloseRecordStore();
                        }
                        store = null;
                    }
                }
                // Sets up the stage. Non-factory maps also build their audiences, and the seat
                // count is recorded as name_stage:seats.
                apdat_.mapRace_.Setup(int.Parse(atlasEntry[1]), false);
                if (apdat_.mapRace_.isFactory_ == false) {
                    AudienceManager manager = AudienceManager.GetInstance();
                    manager.Create(apdat_.mapRace_);
                    circuitAudiences_ += atlasEntry[0] + "_" + atlasEntry[1] + ":" + manager.seatMax_ + "\n";
                }
                apdat_.LoadMapResource(apdat_.mapRace_);
                // The hint text of the first atlas is written to atlas_hint/<name>_<stage>.txt on
                // every build, not only in the editor.
                ImageAtlas[] atlas = apdat_.mapRace_.CreateImageAtras(10, false);
                String hint = atlas[0].GetHint();
                Storage.Write(1, false, "atlas_hint/" + atlasEntry[0] + "_" + atlasEntry[1] + ".txt", StringEx.GetBytes(hint));
                makeAtlasCount_++;
                // After the last entry, the race map is dropped, the factory map's resources are
                // reloaded, the audience summary is logged and the main list returns. The queue
                // always holds at least the three factory entries.
                if (makeAtlasCount_ >= makeAtlasList_.Length) {
                    apdat_.mapRace_.Dispose();
                    apdat_.mapRace_ = null;
                    apdat_.LoadMapResource(apdat_.mapFactory_);
                    Log.Info(circuitAudiences_, null);
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_LIMITED_LOTTERY) {
                // The back key on this screen closes the whole form.
                if (apdat_.IsPushSoftLabel(3)) {
                    return formMan_.Pop();
                }
            } else if (state_ == STATE_SRANK_CAR) {
                int carId = srankCarList_[car_];
                CarData carData = apdat_.carData_[carId];
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                    car_ = (car_ - 1 + srankCarList_.Length) % srankCarList_.Length;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                    car_ = (car_ + 1 + srankCarList_.Length) % srankCarList_.Length;
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_CAR_CHECK) {
                CarData carData = apdat_.carData_[carList_[car_]];
                if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                    car_ = (car_ - 1 + carList_.Length) % carList_.Length;
                }
                if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                    car_ = (car_ + 1 + carList_.Length) % carList_.Length;
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            } else if (state_ == STATE_GIFT) {
                if (apdat_.IsPushSoftLabel(3)) {
                    return formMan_.Pop();
                }
            } else if (state_ == STATE_CHARA_LVUP) {
                Character chara = lvupCharas_[lvupIndex_];
                if (select2_ == 0) {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT)) {
                        lvupIndex_ = (lvupIndex_ - 1 + lvupCharas_.Length) % lvupCharas_.Length;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT)) {
                        lvupIndex_ = (lvupIndex_ + 1 + lvupCharas_.Length) % lvupCharas_.Length;
                    }
                }
                if (select2_ == 1) {
                    // Only RIGHT changes the level, by one level per repeat and only while below
                    // GetLevelMax; there is no way to lower it.
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT) && chara.level_ < chara.GetLevelMax()) {
                        chara.LevelUp();
                    }
                }
                if (apdat_.IsPushSoftLabel(3)) {
                    ChangeState(STATE_MAIN);
                }
            }
            return true;
        }

        /// <summary>
        /// Renders the current screen. It starts with GetText and a black fill, and registers touch
        /// widgets whose codes GetTouchValue and SetTouchValue map onto the cursor fields.
        /// </summary>
        public override void Draw(Graphics g) {
            base.Draw(g);
            String[][] texts = GetText();
            g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
            g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
            if (state_ == STATE_MAIN) {
                // Rows are 14 pixels apart, starting at y = 10; this is the spacing
                // GetScrollShowMax divides by.
                int showMax = GetScrollShowMax();
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < texts.Length) {
                        int y = 10 + i * 14;
                        g.SetColor(255, 255, 255);
                        g.DrawString(texts[idx][0], 20, y);
                        g.DrawString(texts[idx][1], 120, y);
                        if (select_ == idx) {
                            g.DrawString("○", 5, y);
                        }
                        // Each visible row registers a tap area tagged 131072 | row, which
                        // SetTouchValue maps onto select_.
                        GameView.AddTouch(g, 11, 0, y - 1, view_.GetGameWidth(), 14, 131072 | idx, TouchOption.Create(18));
                    }
                }
                // Registers the scroll bar, tagged 262144, covering texts.Length rows with showMax
                // of them visible.
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 12, 1, 12 - 9, view_.GetGameHeight() - 2, 262144, TouchOption.Create(new int[] { texts.Length, showMax, 131072 }));
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < texts.Length) {
                        int y = 10 + i * 14;
                        // Arrows appear only on the selected row, and only when it has a value
                        // column. loopCounter_ / 5 % 2 shifts them by one pixel every five counts.
                        if (select_ == idx && texts[idx][1].Length > 0) {
                            GameView.AddTouch(g, 24, 110 - loopCounter_ / 5 % 2, y + 8, apdat_.resCom_.seb[17], 0, 131072 | idx);
                            GameView.AddTouch(g, 25, 110 + 110 + loopCounter_ / 5 % 2, y + 8, apdat_.resCom_.seb[17], 1, 131072 | idx, TouchOption.Create().Margin(10, -30, 0, 0));
                        }
                    }
                }
                // wait_ counts down once per Draw. When no message is pending and one of the two
                // time rows is selected, the current in-game date and time are shown instead.
                if (wait_-- > 0) {
                    g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
                    g.DrawString(text_, 2, view_.GetGameHeight() - 14);
                } else if (select_ < 2) {
                    int[] calendar = apdat_.GetCalendar(null, false);
                    g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
                    // Calendar slots 0 to 6 are printed as year, month, day, weekday, hour, minute
                    // and second. The hour is padded with a space, and minutes and seconds with
                    // zeros.
                    g.DrawString(calendar[0] + "年 " + calendar[1] + "月 " + calendar[2] + "日(" + AppData.WEEKS[calendar[3]].Trim() + ") " + Format(calendar[4], 2, ' ') + ":" + Format(calendar[5], 2, '0') + ":" + Format(calendar[6], 2, '0'), 2, view_.GetGameHeight() - 14);
                }
                apdat_.DrawPopupMessage(g, view_.GetGameHeight());
            } else if (state_ == STATE_CHARA) {
                frame_ = (frame_ + 1) % int.MaxValue;
                int charaId = charaList_[chara_];
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                int y = 10;
                // Two rows, character and colour, each with arrows tagged 1376256 | row, just as
                // on the car screen.
                for (int i = 0; i < 2; i++) {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "ｷｬﾗ";
                        value = (chara_ + 1) + "/" + charaList_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(apdat_.characters_[charaList_[chara_]].name_, 150, y);
                    } else if (i == 1) {
                        key = "ｶﾗｰ";
                        value = (color_ + 1) + "/" + 9;
                    }
                    g.DrawString(key, 20, y);
                    g.DrawString(value, 110, y, 2);
                    GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                    GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    y += 20;
                }
                Character chara = apdat_.characters_[charaId];
                // The set of poses depends on the character: id 39, flag 4, flag 32, flag 2048, or
                // a default set. Each DrawChara call puts one sprite set at a fixed grid position,
                // animated by frame_.
                if (chara.id_ == 39) {
                    apdat_.DrawChara(g, 15, 90, 1, apdat_.GetBodyFrame(1, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 90, 3, apdat_.GetBodyFrame(3, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 15, 186, 23, apdat_.GetBodyFrame(23, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 186, 24, apdat_.GetBodyFrame(23, frame_), chara, 0, -1);
                } else if (chara.Check(4L)) {
                    apdat_.DrawChara(g, 15, 90, 1, apdat_.GetBodyFrame(1, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 90, 3, apdat_.GetBodyFrame(3, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 73, 90, 4, apdat_.GetBodyFrame(3, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 15, 122, 18, apdat_.GetBodyFrame(18, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 122, 19, apdat_.GetBodyFrame(19, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 73, 122, 20, apdat_.GetBodyFrame(20, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 102, 122, 21, apdat_.GetBodyFrame(21, frame_), chara, 0, -1);
                    // Frame pairs alternate every 8 frames: frame_ / 8 % 2 gives 0 or 1, which is
                    // offset by 0, 2, 4 or 6.
                    apdat_.DrawChara(g, 15, 154, 14, frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 154, 14, 2 + frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 154, 14, 4 + frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 154, 14, 6 + frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 15, 186, 23, apdat_.GetBodyFrame(23, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 186, 24, apdat_.GetBodyFrame(23, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 15, 218, 64, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 218, 65, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 218, 66, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 218, 67, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 131, 218, 68, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 160, 218, 69, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 15, 250, 70, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 250, 71, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 250, 72, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 250, 73, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 131, 250, 74, 0, chara, 0, -1);
                } else if (chara.Check(32L)) {
                    apdat_.DrawChara(g, 15, 90, 34, apdat_.GetBodyFrame(34, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 90, 35, apdat_.GetBodyFrame(35, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 73, 90, 36, apdat_.GetBodyFrame(36, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 102, 90, 37, apdat_.GetBodyFrame(37, frame_), chara, 0, -1);
                } else if (chara.Check(2048L)) {
                    apdat_.DrawChara(g, 15, 90, 60, apdat_.GetBodyFrame(60, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 90, 61, apdat_.GetBodyFrame(61, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 73, 90, 62, apdat_.GetBodyFrame(62, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 102, 90, 63, apdat_.GetBodyFrame(63, frame_), chara, 0, -1);
                } else {
                    apdat_.DrawChara(g, 15, 90, 8, apdat_.GetBodyFrame(8, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 44, 90, 10, apdat_.GetBodyFrame(10, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 73, 90, 11, apdat_.GetBodyFrame(11, frame_), chara, 0, -1);
                    apdat_.DrawChara(g, 15, 122, 14, frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 122, 14, 2 + frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 122, 14, 4 + frame_ / 8 % 2, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 122, 14, 6 + frame_ / 8 % 2, chara, 0, -1);
                    if (chara.Check(8L)) {
                        apdat_.DrawChara(g, 15, 154, 42, apdat_.GetBodyFrame(42, frame_), chara, 0, -1);
                    }
                    apdat_.DrawChara(g, 15, 186, 64, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 186, 65, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 186, 66, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 186, 67, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 131, 186, 68, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 160, 186, 69, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 15, 218, 70, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 44, 218, 71, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 73, 218, 72, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 102, 218, 73, 0, chara, 0, -1);
                    apdat_.DrawChara(g, 131, 218, 74, 0, chara, 0, -1);
                }
            } else if (state_ == STATE_CAR) {
                int color = color_;
                frame_ = (frame_ + 1) % int.MaxValue;
                int carId = carList_[car_];
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                CarData carData = apdat_.carData_[carId];
                int y = 10;
                // Eight rows that match select2_ 0..7 in Update: car, colour, grade, tyre, driver,
                // light, brake and damage.
                for (int i = 0; i < 8; i++) {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "車種";
                        value = (car_ + 1) + "/" + carList_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(StringUtil.FormatString("" + carData.id_, 2, '0') + " " + carData.name_, 150, y);
                    } else if (i == 1) {
                        key = "ｶﾗｰ";
                        value = (color_ + 1) + "/" + (carData.Check(4L) ? 9 : 1);
                    } else if (i == 2) {
                        key = "ｸﾞﾚｰﾄﾞ";
                        value = (grade_ + 1) + "/" + (carData.GetGradeNum());
                    } else if (i == 3) {
                        key = "ﾀｲﾔ";
                        value = (tire_ + 1) + "/" + 3;
                    } else if (i == 4) {
                        key = "ﾄﾞﾗｲﾊﾞｰ";
                        value = (driver_ + 1) + "/" + driverList_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(apdat_.characters_[driverList_[driver_]].name_, 150, y);
                    } else if (i == 5) {
                        key = "ﾗｲﾄ";
                        value = lamp_ ? "on" : "off";
                    } else if (i == 6) {
                        key = "ﾌﾞﾚｰｷ";
                        value = brake_ ? "on" : "off";
                    } else if (i == 7) {
                        key = "ﾀﾞﾒｰｼﾞ";
                        value = damage_ ? "on" : "off";
                    }
                    g.DrawString(key, 20, y);
                    g.DrawString(value, 110, y, 2);
                    GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                    GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    y += 20;
                }
                // Race sprites are loaded from record 11 the first time this screen needs them.
                if (apdat_.resRace_ == null) {
                    apdat_.resRace_ = new ResourceManager(null);
                    apdat_.resRace_.Load(RecordStore.ReadRecord(1, 11), 3);
                }
                // Lays out the eight facing directions in three rows, with the two-item middle row
                // shifted 45 pixels to centre it. For example, d = 1 is row 1, slot 1, drawn at x
                // = 30 + 90 + 45 = 165 and y = 230.
                int[][] dirs = new int[][] { new int[] { 0, 7, 6 }, new int[] { 5, 1 }, new int[] { 2, 3, 4 } };
                int driverId = driverList_[driver_];
                for (int j = 0; j < dirs.Length; j++) {
                    for (int i = 0; i < dirs[j].Length; i++) {
                        int d = dirs[j][i];
                        int x = 30 + i * 90;
                        if (dirs[j].Length == 2) {
                            x += 45;
                        }
                        y = 190 + 40 * j;
                        // The rotation angle comes from the direction's vector with y negated, and
                        // it is applied to the boost flame.
                        int rotate = (int)BririlinMath.VecToAngle(AppData.ROTATE8VECTOR[d][0], -AppData.ROTATE8VECTOR[d][1]);
                        int[] boost = apdat_.GetBoostPosition(carData, d);
                        g.PushRenderMode(1, 200, 55);
                        g.PushMatrix(Matrix.RotateTemporary(rotate, 0, 0));
                        // When boost[2] < 0 the boost effect is drawn before the car, so it sits
                        // behind it; otherwise it is drawn after the car, in front.
                        if (boost[2] < 0) {
                            apdat_.resRace_.DrawSeb(g, x + boost[0], y + boost[1], 39, 0);
                        }
                        g.PopMatrix();
                        g.PopRenderMode();
                        if (boost[2] < 0) {
                            apdat_.resRace_.DrawSeb(g, x + boost[0], y + boost[1], 10, d * 4 + frame_ / 2 % 4);
                        }
                        // The headlight overlay needs the toggle on, a lamp index with a loaded
                        // image, and car flag 64. It is drawn under the car for directions 0, 6
                        // and 7 and over it for the others.
                        bool withLight = lamp_ && carData.lamp_ != -1 && apdat_.imgCarLamp_[carData.lamp_] != null && carData.Check(64L);
                        bool under = d == 0 || d == 6 || d == 7;
                        if (withLight && under) {
                            apdat_.resRace_.DrawSeb(g, x, y, 58, d);
                        }
                        // Cars with flag 16384 animate at half speed, using frame_ / 4 instead of
                        // frame_ / 2.
                        int carFrame = 2;
                        if (carData.Check(16384L)) {
                            carFrame = 4;
                        }
                        PaintCar paintCar = new PaintCar(carData, d, color, grade_, damage_, tire_, frame_ / carFrame, frame_ / 3);
                        paintCar.Lamp = lamp_;
                        paintCar.BrakeLamp = brake_;
                        // Direction 5 is shifted left by the car's nose_ offset.
                        if (paintCar.Dir == 5) {
                            x -= carData.nose_;
                        }
                        if (carData.Check(8192L)) {
                            paintCar.Transform = true;
                        }
                        apdat_.DrawCar(g, x, y, paintCar, new PaintChara(apdat_.characters_[driverId], -1, -1, 0, -1));
                        if (withLight && under == false) {
                            apdat_.resRace_.DrawSeb(g, x, y, 58, d);
                        }
                        g.PushRenderMode(1, 200, 55);
                        g.PushMatrix(Matrix.RotateTemporary(rotate, 0, 0));
                        if (boost[2] >= 0) {
                            apdat_.resRace_.DrawSeb(g, x + boost[0], y + boost[1], 39, 0);
                        }
                        g.PopMatrix();
                        g.PopRenderMode();
                        if (boost[2] >= 0) {
                            apdat_.resRace_.DrawSeb(g, x + boost[0], y + boost[1], 10, d * 4 + frame_ / 2 % 4);
                        }
                        // Slipstream offsets are stored for five directions only. d + 1 is folded
                        // so that 5..7 map back to 3..1, and x is mirrored for those. Example: d =
                        // 4 gives slipDir = 5, which folds to 3 with dx negated; d = 7 gives slipDir = 0.
                        bool reverse = false;
                        int slipDir = (d + 1) % 8;
                        if (slipDir >= 5) {
                            slipDir = 8 - slipDir;
                            reverse = true;
                        }
                        int dx = carData.slipstreamOffset_[slipDir][0];
                        int dy = carData.slipstreamOffset_[slipDir][1];
                        if (reverse) {
                            dx = -dx;
                        }
                        // Two puffs run half a cycle apart in an 8-step loop, and each is drawn
                        // only in steps 0..4. For example, frame_ = 10 gives step 5 (hidden) for
                        // the first puff and (4 + 5) % 8 = 1 for the second.
                        int puffPhase = frame_ / 2 % 8;
                        if (puffPhase < 5) {
                            apdat_.resRace_.DrawSeb(g, x + dx, y + dy, 63, d * 5 + puffPhase);
                        }
                        puffPhase = (4 + frame_ / 2) % 8;
                        if (puffPhase < 5) {
                            apdat_.resRace_.DrawSeb(g, x + dx, y + dy, 63, d * 5 + puffPhase);
                        }
                    }
                }
                apdat_.resCom_.DrawSebAnchor(g, 1, view_.GetGameHeight() - 1, 34, carData.GetRank(), 64);
                // The compensation code is PackElements of a kit for this car at the chosen grade,
                // recomputed on every draw.
                Car kitCar = new Car(0, 0, carData.id_, 0);
                kitCar.SetGrade(grade_);
                int compensationCode = apdat_.PackElements(new DataPack(new CarKit(kitCar)));
                g.SetColor(255, 255, 255);
                g.DrawString("補償[" + compensationCode + "]", view_.GetGameWidth() - 1, view_.GetGameHeight() - 1, 68);
            } else if (state_ == STATE_BODY) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                if (select2_ == 0) {
                    g.DrawString("頭  << " + StringUtil.FormatString(JString.ValueOf(headList_[headIndex_]), 2) + " >>", 20, 10);
                } else {
                    g.DrawString("頭     " + StringUtil.FormatString(JString.ValueOf(headList_[headIndex_]), 2) + "   ", 20, 10);
                }
                if (select2_ == 1) {
                    g.DrawString("体  << " + StringUtil.FormatString(JString.ValueOf(bodyList_[bodyIndex_]), 2) + " >>", 20, 24);
                } else {
                    g.DrawString("体     " + StringUtil.FormatString(JString.ValueOf(bodyList_[bodyIndex_]), 2) + "   ", 20, 24);
                }
                for (int i = 0; i < 4; i++) {
                    DrawChara(g, 15 + i * 29, 102, 1, 0, bodyList_[bodyIndex_], headList_[headIndex_]);
                }
            } else if (state_ == STATE_COURSE) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                int y = 10;
                // Five rows; the fifth has no value, so it is drawn as a command button instead of
                // with arrows.
                for (int i = 0; i < 5; i++) {
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "コース";
                        value = (courseIndex_ + 1) + "/" + courses_.Count;
                        String course = "course" + StringUtil.FormatString("" + courses_[courseIndex_].Key, 2, '0');
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(course, 150, y);
                    } else if (i == 1) {
                        key = "ステージ";
                        value = (stageIndex_ + 1) + "/" + courses_[courseIndex_].Value;
                        if (courses_[courseIndex_].Value <= 0) {
                            g.SetColor(Graphics.GetColorOfRGB(255, 60, 60));
                            g.DrawString("壊れてます", 150, y);
                        }
                    } else if (i == 2) {
                        key = "時間帯";
                        value = EntryData.TIMEZONENAMES[timezoneIndex_];
                        CircuitData circuit = null;
                        foreach (CircuitData c in apdat_.circuitData_) {
                            if (c == null) {
                                continue;
                            }
                            if (c.course_ == courses_[courseIndex_].Key && c.stage_ == stageIndex_) {
                                circuit = c;
                                break;
                            }
                        }
                        if (circuit != null && circuit.hasLight_ == false) {
                            g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                            g.DrawString("街灯無し", 150, y);
                        }
                    } else if (i == 3) {
                        key = "天候";
                        value = EntryData.WEATHER_NAMES[weatherIndex_];
                    } else if (i == 4) {
                        key = "出発";
                    }
                    // Charts are rebuilt only when the course changes, and circuitCourse_ starting
                    // at -1 forces the first build. The cursor and scroll are reset and the old
                    // images disposed. The list height totals 10, plus 22 per stage, plus half of
                    // each chart's height; two stages with one 100-pixel chart give 10 + 72 + 22 =
                    // 104.
                    if (courseIndex_ != circuitCourse_) {
                        circuitCourse_ = courseIndex_;
                        scrollValue_ = 0;
                        select_ = 0;
                        if (imgCircuits_ != null) {
                            for (int n = 0; n < imgCircuits_.Length; n++) {
                                if (imgCircuits_[n] != null) {
                                    imgCircuits_[n].Dispose();
                                }
                            }
                        }
                        int stages = courses_[courseIndex_].Value;
                        imgCircuits_ = new Image[stages];
                        circuits_ = new CircuitData[stages];
                        circuitHeight_ = 10;
                        for (int j = 0; j < stages; j++) {
                            CircuitData circuit = null;
                            foreach (CircuitData c in apdat_.circuitData_) {
                                if (c == null) {
                                    continue;
                                }
                                if (c.course_ == courses_[courseIndex_].Key && c.stage_ == j) {
                                    circuit = c;
                                    break;
                                }
                            }
                            circuits_[j] = circuit;
                            if (circuit != null) {
                                imgCircuits_[j] = circuit.GetChart(false);
                                int[] mapInfo = apdat_.mapInfo_[circuit.course_][j];
                                if (mapInfo != null && imgCircuits_[j] != null) {
                                    circuitHeight_ += mapInfo[4] / 2;
                                }
                            }
                            circuitHeight_ += 22;
                        }
                    }
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    if (value.Length > 0) {
                        g.DrawString(key, 20, y);
                        g.DrawString(value, 110, y, 2);
                        GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                        GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    } else {
                        // DrawCommand returns the button's rectangle, which is reused as its tap
                        // area.
                        int[] touchRect = DrawCommand(g, key, 20, y, 1, select_ == i, 5);
                        GameView.AddTouch(g, 2, touchRect[0], touchRect[1], touchRect[2], touchRect[3]);
                    }
                    y += 20;
                }
                int x = 5;
                int y1 = 110;
                g.SetColor(255, 255, 255);
                g.DrawLine(0, y1, view_.GetGameWidth() - 1, y1, 1);
                int dy = y1 + 1;
                int h = view_.GetGameHeight() - dy;
                // The circuit list is clipped to the area below the divider at y = 110 and shifted
                // up by scrollValue_ pixels.
                g.PushClip(0, dy, view_.GetGameWidth(), view_.GetGameHeight() - dy);
                y1 += 10 - scrollValue_;
                for (int i = 0; i < circuits_.Length; i++) {
                    CircuitData circuit = circuits_[i];
                    g.SetColor(255, 255, 255);
                    g.DrawString(i + "." + (circuit == null ? "null" : circuit.name_), x, y1);
                    g.SetColor(255, 255, 0);
                    if (circuit != null) {
                        g.DrawString(circuit.country_ + " / " + circuit.place_, 120, y1);
                    }
                    y1 += 17;
                    if (circuit != null) {
                        int[] mapInfo = apdat_.mapInfo_[circuit.course_][i];
                        if (mapInfo != null && imgCircuits_[i] != null) {
                            // Charts are drawn at half size from the map's source rectangle. The
                            // selected stage is highlighted, and each chart gets a tap area tagged
                            // 1769472 | stage, which SetTouchValue maps to stageIndex_.
                            if (stageIndex_ == i) {
                                g.SetColor(main.AppData.COLOR_SELECT_BG);
                                g.FillRect(x - 1, y1 - 1, mapInfo[3] / 2 + 2, mapInfo[4] / 2 + 2);
                            }
                            GameView.AddTouch(g, 3, x - 1, y1 - 1, mapInfo[3] / 2 + 2, mapInfo[4] / 2 + 2, 1769472 | i, TouchOption.Create(16));
                            g.DrawScaledImage(imgCircuits_[i], x, y1, mapInfo[3] / 2, mapInfo[4] / 2, mapInfo[1], mapInfo[2], mapInfo[3], mapInfo[4]);
                            y1 += mapInfo[4] / 2;
                        }
                    }
                    y1 += 5;
                }
                g.PopClip();
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 12, dy + 3, 12 - 9, h - 7, 262144, TouchOption.Create(new int[] { circuitHeight_, h, 131072 }));
                if (wait_-- > 0) {
                    g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
                    g.DrawString(text_, 2, view_.GetGameHeight() - 14);
                }
            } else if (state_ == STATE_PARTS) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                for (int j = 0; j < partsTable_.Length; j++) {
                    for (int i = 0; i < partsTable_[j].Length; i++) {
                        if (partsTable_[j][i][0] == -1) {
                            continue;
                        }
                        PartsData data = apdat_.partsData_[partsTable_[j][i][0]];
                        // Cells are 54 by 48 pixels and scroll by scrollValue_. Variant-1 cells
                        // shift 16 left and 26 up, and cells outside -20 to screen height + 40 are
                        // skipped. For example, row 1, column 2, variant 0 at scroll 0 lands at x
                        // = 138, y = 96.
                        int x = i * 54 + 3 + 27;
                        int y = j * 48 - scrollValue_ + 48;
                        if (partsTable_[j][i][1] == 1) {
                            x -= 16;
                            y -= 26;
                        }
                        if (y < -20 || view_.GetGameHeight() + 40 < y) {
                            continue;
                        }
                        if (partsTable_[j][i][1] == 0) {
                            // Variant 0 draws a base sprite from the lottery resources under the
                            // part. With shadowClip_, that base also acts as a figure clip for one
                            // pass with a first draw-parts mask, and the part is then drawn
                            // unclipped with a second mask.
                            apdat_.resLottery_.DrawSeb(g, x, y, 14, 0);
                            if (data.shadowClip_) {
                                g.SetFigureClipBegin(true);
                                apdat_.resLottery_.DrawSeb(g, x, y, 14, 0);
                                g.SetFigureClipEnd();
                                apdat_.DrawParts(g, x, y - 8, data, 0, 100, apdat_.GetDrawParts(false, true, false, true, true), partsTable_[j][i][1] == 0, partsTable_[j][i][1] == 1);
                                g.ClearFigureClip();
                                apdat_.DrawParts(g, x, y - 8, data, 0, 100, apdat_.GetDrawParts(false, false, true, true, true), partsTable_[j][i][1] == 0, partsTable_[j][i][1] == 1);
                            } else {
                                apdat_.DrawParts(g, x, y - 8, data, 0, 100, apdat_.GetDrawParts(partsTable_[j][i][1] == 1, true, true, true, true), partsTable_[j][i][1] == 0, partsTable_[j][i][1] == 1);
                            }
                        } else {
                            apdat_.DrawParts(g, x, y - 8, data, 0, 100, apdat_.GetDrawParts(partsTable_[j][i][1] == 1, true, true, true, true), partsTable_[j][i][1] == 0, partsTable_[j][i][1] == 1);
                        }
                    }
                }
                // The scroll content height is 48 pixels per grid row plus 20.
                int h = partsTable_.Length * 48 + 20;
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 6, 1, 12 - 9, view_.GetGameHeight() - 2, 262144, TouchOption.Create(new int[] { h, view_.GetGameHeight(), 131072 }));
            } else if (state_ == STATE_TERRAIN) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                // Chip model 9's frames are laid out three to a row in 60 by 30 boxes at a 70 by
                // 40 pitch; frame 4, for example, sits at x = 80, y = 50.
                ChipModel model = apdat_.chipModels_[9];
                int frameCount = model.GetSeb().GetMaxFrame();
                bool hit = false;
                for (int i = 0; i < frameCount; i++) {
                    int x = 10 + i % 3 * 70;
                    int y = 10 + i / 3 * 40;
                    int w = 60;
                    int h = 30;
                    g.SetColor(255, 255, 255);
                    g.DrawRect2(x - 1, y - 1, w + 2, h + 2);
                    apdat_.resChip_[0][0].DrawSeb(g, x, y, model.GetSebId(1), i);
                    // The probe hits when it lies inside a box, maps to cell (1, 1) after the
                    // isometric offset for (1, 1), and either the terrain has no collision line or
                    // GetLineSide reports the negative side of that line.
                    if (x <= terrainPointX_ && terrainPointX_ < x + w && y <= terrainPointY_ && terrainPointY_ < y + h) {
                        int[] offset = apdat_.GetIsometric(1, 1);
                        int[] cell = apdat_.mapFactory_.GetCellLocation(offset[0] + terrainPointX_ - x, offset[1] + terrainPointY_ - y);
                        if (cell[0] == 1 && cell[1] == 1) {
                            int[] collisionLine = AppData.TERRAIN_COLLISION[model.terrainTable_[i]];
                            if (collisionLine != null) {
                                int result = BririlinMath.GetLineSide(terrainPointX_, terrainPointY_, x + collisionLine[0], y + collisionLine[1], x + collisionLine[2], y + collisionLine[3]);
                                if (result < 0) {
                                    hit = true;
                                }
                            } else {
                                hit = true;
                            }
                        }
                    }
                }
                // The probe is drawn red on a hit and cyan otherwise.
                if (hit) {
                    g.SetColor(255, 0, 0);
                } else {
                    g.SetColor(0, 255, 255);
                }
                g.FillArc(terrainPointX_ - 1, terrainPointY_ - 1, 3, 3, 0, 360);
                // Registers component 17, whose touches OnTouchEvent uses to move the probe.
                GameView.AddTouch(17);
            } else if (state_ == STATE_SKILL) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                int showMax = GetScrollShowMax();
                // Uses the same layout as the main list, with each skill's debug_ flag as its
                // value. Rows are tagged 131072 | index, so select_ chooses the skill that Update
                // toggles.
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < skillList_.Length) {
                        int y = 10 + i * 14;
                        g.SetColor(255, 255, 255);
                        g.DrawString(skillList_[idx].name_, 20, y);
                        g.DrawString(skillList_[idx].debug_ ? "ON" : "OFF", 120, y);
                        if (select_ == idx) {
                            g.DrawString("○", 5, y);
                        }
                        GameView.AddTouch(g, 11, 0, y - 1, view_.GetGameWidth(), 14, 131072 | idx, TouchOption.Create(2));
                    }
                }
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < skillList_.Length) {
                        int y = 10 + i * 14;
                        if (idx == select_) {
                            GameView.AddTouch(g, 24, 110 - loopCounter_ / 5 % 2, y + 8, apdat_.resCom_.seb[17], 0, 131072 | idx);
                            GameView.AddTouch(g, 25, 150 + loopCounter_ / 5 % 2, y + 8, apdat_.resCom_.seb[17], 1, 131072 | idx, TouchOption.Create().Margin(10, -30, 0, 0));
                        }
                    }
                }
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 12, 1, 12 - 9, view_.GetGameHeight() - 2, 262144, TouchOption.Create(new int[] { skillList_.Length, showMax, 131072 }));
            } else if (state_ == STATE_CAR_REINFORCE) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                Car car = reinforceCarList_[reinforceIndex_];
                int y = 10;
                // Three rows (car, grade, level) with arrows tagged 1376256 | row. Grade is shown
                // against GetGradeNum() - 1.
                for (int i = 0; i < 3; i++) {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "車";
                        value = (reinforceIndex_ + 1) + "/" + reinforceCarList_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(car.name_, 150, y);
                    } else if (i == 1) {
                        key = "ｸﾞﾚｰﾄﾞ";
                        value = car.grade_ + "/" + (car.GetData().GetGradeNum() - 1);
                    } else if (i == 2) {
                        key = "ﾚﾍﾞﾙ";
                        value = "" + car.level_;
                    }
                    g.DrawString(key, 20, y);
                    g.DrawString(value, 110, y, 2);
                    GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                    GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    y += 20;
                }
                y += 50;
                // The display order 1, 2, 3, 0 matches reinforceSpecks_ slots 0 to 3 as Update
                // fills them.
                int[] speckOrder = new int[] { 1, 2, 3, 0 };
                for (int row = 0; row < speckOrder.Length; row++) {
                    int performance = speckOrder[row];
                    g.SetColor(255, 255, 255);
                    g.DrawString(CarData.SPECKNAMES[performance], 20, y);
                    g.DrawString("" + car.GetSpeck(performance), 80, y, 4);
                    // A positive delta shows as an eased +N label during the first 40 frames after
                    // a change.
                    if (reinforceSpecks_[row] > 0 && frame_ < 40) {
                        int tx = 80 + Graph.Easing(-5, 5, 5, frame_, 80);
                        g.SetColor(0, 255, 255);
                        g.DrawString("+" + reinforceSpecks_[row], tx, y);
                    }
                    y += 20;
                }
                apdat_.DrawCar(g, view_.GetGameWidth() - 70, y - 20, new PaintCar(car, 2, 0, 0, 0), new PaintChara(apdat_.characters_[driverList_[0]], -1, -1, 0, -1));
            } else if (state_ == STATE_PARTS_REINFORCE) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                Parts parts = reinforcePartsList_[reinforceIndex_];
                PartsData data = parts.GetData();
                int y = 10;
                for (int i = 0; i < 3; i++) {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "パーツ";
                        value = (reinforceIndex_ + 1) + "/" + reinforcePartsList_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(parts.GetName(), 150, y);
                    } else if (i == 1) {
                        key = "ｸﾞﾚｰﾄﾞ";
                        value = parts.grade_ + "/" + parts.GetData().gradeMax_;
                    } else if (i == 2) {
                        key = "ﾚﾍﾞﾙ";
                        value = "" + parts.level_;
                    }
                    g.DrawString(key, 20, y);
                    g.DrawString(value, 110, y, 2);
                    GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                    GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    y += 20;
                }
                y += 50;
                // Lists one line per performance entry, using the same slot order Update used to
                // store the deltas.
                for (int i = 0; i < data.performance_.Length; i++) {
                    int performance = data.performance_[i][0];
                    g.SetColor(255, 255, 255);
                    g.DrawString(PartsData.PERNAMES[performance], 20, y);
                    g.DrawString("" + parts.GetPerformance(performance), 80, y, 4);
                    if (reinforceSpecks_[i] > 0 && frame_ < 40) {
                        int tx = 80 + Graph.Easing(-5, 5, 5, frame_, 80);
                        g.SetColor(0, 255, 255);
                        g.DrawString("+" + reinforceSpecks_[i], tx, y);
                    }
                    y += 20;
                }
                apdat_.DrawParts(g, view_.GetGameWidth() - 70, y - 20, parts, 100, apdat_.GetDrawParts(false, true, true, true, true), true, false);
            } else if (state_ == STATE_MAKEATLAS) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                // Progress is the number of entries done over the total, truncated; 3 of 12 shows
                // 25%.
                if (makeAtlasCount_ < makeAtlasList_.Length) {
                    g.DrawString("" + makeAtlasList_[makeAtlasCount_][0] + "_" + makeAtlasList_[makeAtlasCount_][1], 5, 5);
                    g.DrawString("" + (makeAtlasCount_ * 100 / makeAtlasList_.Length) + "%", 5, 20);
                }
            } else if (state_ == STATE_LIMITED_LOTTERY) {
                g.PushFont(10);
                int showMax = GetScrollShowMax();
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < limitedContents_.Count) {
                        int y = 10 + i * 14;
                        int code = limitedContents_[idx];
                        String name = String.Empty;
                        long start = 0;
                        long last = 0;
                        bool active = false;
                        // Codes below 1000 are lottery ids, below 2000 items and below 3000
                        // entries, each decoded with % 1000. An unnamed lottery falls back to its
                        // first content's car name when its first banner has type 0, and to that
                        // content's item name otherwise.
                        if (code < 1000) {
                            code = code % 1000;
                            name = apdat_.limitedLotData_[code].name_;
                            if (name.Length <= 0) {
                                if (apdat_.limitedLotData_[code].banner_[0].type_ == 0) {
                                    name = apdat_.carData_[apdat_.limitedLotData_[code].contents_[0][0]].name_;
                                } else {
                                    name = apdat_.itemData_[apdat_.limitedLotData_[code].contents_[0][0]].name_;
                                }
                            }
                            start = apdat_.limitedLotData_[code].startDate_;
                            last = apdat_.limitedLotData_[code].lastDate_;
                            active = apdat_.limitedLotData_[code].shown_;
                        } else if (code < 2000) {
                            code = code % 1000;
                            name = apdat_.itemData_[code].name_;
                            start = apdat_.itemData_[code].saleStartDate_;
                            last = apdat_.itemData_[code].saleLastDate_;
                            active = apdat_.itemData_[code].CheckSalesPeriod();
                        } else if (code < 3000) {
                            code = code % 1000;
                            name = apdat_.entryData_[code].name_;
                            start = apdat_.entryData_[code].entryStartDate_;
                            last = apdat_.entryData_[code].entryLastDate_;
                            active = apdat_.entryData_[code].CheckEntryPeriod();
                        }
                        g.SetColor(255, 255, 255);
                        // For lotteries, active means shown_; for items and entries it means the
                        // current time is inside the sale or entry period.
                        if (active) {
                            g.DrawString("○", 5, y + 1);
                        } else {
                            g.DrawString("－", 5, y + 1);
                        }
                        g.DrawString(name, 20, y + 1);
                        int[] startDate = main.Util.ArrayCopy(apdat_.GetCalendar(start, false));
                        int[] lastDate = main.Util.ArrayCopy(apdat_.GetCalendar(last, false));
                        g.SetColor(255, 255, 255);
                        g.DrawString(startDate[0] + "/" + Format(startDate[1], 2) + "/" + Format(startDate[2], 2) + " ～ " + lastDate[0] + "/" + Format(lastDate[1], 2) + "/" + Format(lastDate[2], 2), view_.GetGameWidth() - 20, y + 1, 4);
                    }
                }
                g.PopFont();
                int[] calendar = apdat_.GetCalendar(null, false);
                g.SetColor(Graphics.GetColorOfRGB(0, 255, 255));
                g.DrawString(calendar[0] + "年 " + calendar[1] + "月 " + calendar[2] + "日(" + AppData.WEEKS[calendar[3]].Trim() + ") " + Format(calendar[4], 2, ' ') + ":" + Format(calendar[5], 2, '0') + ":" + Format(calendar[6], 2, '0'), 2, view_.GetGameHeight() - 14);
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 12, 1, 12 - 9, view_.GetGameHeight() - 2, 262144, TouchOption.Create(new int[] { limitedContents_.Count, showMax, 131072 }));
            } else if (state_ == STATE_SRANK_CAR) {
                frame_ = (frame_ + 1) % int.MaxValue;
                int carId = srankCarList_[car_];
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                CarData carData = apdat_.carData_[carId];
                int y = 10;
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                String key = String.Empty;
                String value = String.Empty;
                key = "車種";
                value = (car_ + 1) + "/" + srankCarList_.Length;
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                g.DrawString(StringUtil.FormatString("" + carData.id_, 2, '0') + " " + carData.name_, 150, y);
                g.DrawString(key, 20, y);
                g.DrawString(value, 110, y, 2);
                GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256, TouchOption.Create(4));
                GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256, TouchOption.Create(4).Margin(10, -30, 0, 0));
                y += 20;
                // Draws seven cars, from two before the selection to four after it, wrapping
                // around the list; x = 120 + i * 52 runs from 16 to 328. The neighbours use
                // another render mode and stay at frame 0. A selected car with flag 8192 shows its
                // transformed form in every other 20-frame window.
                for (int i = -2; i <= 4; i++) {
                    int x = 120 + i * 52;
                    int drawCarId = srankCarList_[(car_ + i + srankCarList_.Length) % srankCarList_.Length];
                    if (drawCarId != carId) {
                        g.PushRenderMode(0, 128, 0);
                    }
                    int drawFrame = 0;
                    if (drawCarId == carId) {
                        drawFrame = frame_;
                    }
                    CarData drawCarData = apdat_.carData_[drawCarId];
                    PaintCar paintCar = new PaintCar(drawCarData, 2, 0, 0, false, 0, drawFrame / 2, drawFrame / 3);
                    if (drawCarData.Check(8192L) && drawFrame / 20 % 2 == 1) {
                        paintCar.Transform = true;
                        paintCar.Jump = 3;
                    }
                    apdat_.DrawCar(g, x, 120, paintCar);
                    if (drawCarId != carId) {
                        g.PopRenderMode();
                    }
                    g.PushFont(8);
                    g.SetColor(255, 255, 255);
                    g.DrawString(drawCarData.GetBodyStyle().name_, x, 60, 2);
                    g.DrawString(drawCarData.name_, x, 130, 2);
                    g.PopFont();
                }
                g.PushFont(10);
                TextLayout.Draw(g, carData.GetExplain(), 20, 150, 200, 80, Graphics.GetColorOfRGB(255, 255, 255), 3, 17);
                g.PopFont();
            } else if (state_ == STATE_CAR_CHECK) {
                frame_ = (frame_ + 1) % int.MaxValue;
                int carId = carList_[car_];
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                CarData carData = apdat_.carData_[carId];
                int y = 10;
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                String key = String.Empty;
                String value = String.Empty;
                key = "車種";
                value = (car_ + 1) + "/" + carList_.Length;
                g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                g.DrawString(StringUtil.FormatString("" + carData.id_, 2, '0') + " " + carData.name_, 150, y);
                g.DrawString(key, 20, y);
                g.DrawString(value, 110, y, 2);
                GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256, TouchOption.Create(4));
                GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256, TouchOption.Create(4).Margin(10, -30, 0, 0));
                // One row per grade, each with up to nine colours at x = 20 + i % 5 * 50 + i / 5 *
                // 35 and y = 60 + i / 5 * 20 + j * 60; colour 6 of grade 1 is at (105, 140). Cars
                // without flag 4 stop after colour 0.
                for (int j = 0; j < carData.GetGradeNum(); j++) {
                    for (int i = 0; i < 9; i++) {
                        int x = 20 + i % 5 * 50 + i / 5 * 35;
                        y = 60 + i / 5 * 20 + j * 60;
                        PaintCar paintCar = new PaintCar(carData, 2, i, j, false, 0, frame_ / 2, frame_ / 3);
                        apdat_.DrawCar(g, x, y, paintCar);
                        if (carData.Check(4L) == false) {
                            break;
                        }
                    }
                }
                // One damaged rendering at grade 0 and colour 0 is drawn below the grid.
                PaintCar damagedCar = new PaintCar(carData, 2, 0, 0, true, 0, frame_ / 2, frame_ / 3);
                apdat_.DrawCar(g, 120, 300, damagedCar);
            } else if (state_ == STATE_GIFT) {
                g.PushFont(10);
                int showMax = GetScrollShowMax();
                for (int i = 0; i < showMax; i++) {
                    int idx = scrollValue_ + i;
                    if (idx < gifts_.Count) {
                        int y = 10 + i * 14;
                        // Each visible gift's compensation code is packed again on every draw.
                        int compensationCode = apdat_.PackElements(gifts_[idx]);
                        String name = gifts_[idx].GetName();
                        apdat_.DrawIcon(g, 5, y - 2, gifts_[idx], 0);
                        g.SetColor(255, 255, 255);
                        g.DrawString(name, 25, y + 1);
                        g.SetColor(255, 255, 255);
                        g.DrawString(compensationCode, view_.GetGameWidth() - 20, y + 1, 4);
                    }
                }
                g.PopFont();
                GameView.AddTouch(g, 12, view_.GetGameWidth() - 12, 1, 12 - 9, view_.GetGameHeight() - 2, 262144, TouchOption.Create(new int[] { gifts_.Count, showMax, 131072 }));
            } else if (state_ == STATE_CHARA_LVUP) {
                frame_ = (frame_ + 1) % int.MaxValue;
                g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                g.FillRect(0, 0, view_.GetGameWidth(), view_.GetGameHeight());
                Character chara = lvupCharas_[lvupIndex_];
                int y = 10;
                for (int i = 0; i < 2; i++) {
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    String key = String.Empty;
                    String value = String.Empty;
                    if (i == 0) {
                        key = "ｷｬﾗ";
                        value = (lvupIndex_ + 1) + "/" + lvupCharas_.Length;
                        g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                        g.DrawString(chara.name_, 150, y);
                    } else if (i == 1) {
                        key = "ﾚﾍﾞﾙ";
                        value = chara.level_ + "/" + chara.GetLevelMax();
                    }
                    g.DrawString(key, 20, y);
                    g.DrawString(value, 110, y, 2);
                    // Row 1 gets only a right arrow, matching Update, where the level can only go
                    // up.
                    if (i == 0) {
                        GameView.AddTouch(g, 24, 85 - loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 0, 1376256 | i, TouchOption.Create(4));
                        GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    } else {
                        GameView.AddTouch(g, 25, 135 + loopCounter_ / 5 % 2, y + 6, apdat_.resCom_.seb[17], 1, 1376256 | i, TouchOption.Create(4).Margin(10, -30, 0, 0));
                    }
                    y += 20;
                }
                y += 50;
                // Six status values, read with GetStatus 0..5 and labelled from
                // Character.STATUSNAME.
                for (int i = 0; i < 6; i++) {
                    g.SetColor(255, 255, 255);
                    g.DrawString(Character.STATUSNAME[i], 20, y);
                    g.DrawString("" + chara.GetStatus(i), 80, y, 4);
                    y += 20;
                }
                apdat_.DrawChara(g, view_.GetGameWidth() - 70, y - 20, 52, apdat_.GetBodyFrame(52, loopCounter_), chara, 0, -1);
            }
        }

        /// <summary>
        /// Draws sprite set sebId at the given frame from resBody_, using a chosen head and body
        /// image. A sprite image id below 0 or in 1..9 is skipped; 0 uses the head image from
        /// resHead_; 10 or more uses image 10 + body when body is below 100, and body itself
        /// otherwise. For example, body 5 uses image 15 and body 120 uses image 120. Each sprite is
        /// placed at its offset (fields 6 and 7), with size from fields 2 and 3 and source point
        /// from fields 4 and 5.
        /// </summary>
        public void DrawChara(Graphics g, int x, int y, int sebId, int frame, int body, int head) {
            ResourceManager res = apdat_.resBody_;
            foreach (int[] sprite in res.seb[sebId].GetSprites(frame)) {
                Image[] img = res.img;
                int w = sprite[2];
                int h = sprite[3];
                int imgId = sprite[1];
                if (imgId < 0) {
                    continue;
                } else if (imgId == 0) {
                    img = apdat_.resHead_.img;
                    imgId = head;
                } else if (imgId >= 10) {
                    imgId = body;
                    if (body < 100) {
                        imgId = 10 + body;
                    } else {
                        imgId = body;
                    }
                } else {
                    continue;
                }
                g.DrawImage(img[imgId], x + sprite[6], y + sprite[7], w, h, sprite[4], sprite[5]);
            }
        }

        /// <summary>
        /// Switches screens and resets per-screen cursors: chara_, car_, driver_, select2_, grade_
        /// and wait_ are zeroed every time, and the course screen also starts at course 0, stage 0.
        /// The main list's scroll and cursor are saved on entering the course, parts or skill
        /// screen and restored on returning from one of them, since those three reuse scrollValue_
        /// and select_. No other switch touches those two fields.
        /// </summary>
        private void ChangeState(int state) {
            if (state == STATE_COURSE && state_ != STATE_COURSE || state == STATE_PARTS && state_ != STATE_PARTS || state == STATE_SKILL && state_ != STATE_SKILL) {
                backupScroll_ = scrollValue_;
                backupSelect_ = select_;
                scrollValue_ = 0;
                select_ = 0;
            }
            if (state == STATE_MAIN && state_ == STATE_PARTS || state == STATE_MAIN && state_ == STATE_COURSE || state == STATE_MAIN && state_ == STATE_SKILL) {
                scrollValue_ = backupScroll_;
                select_ = backupSelect_;
            }
            state_ = state;
            chara_ = 0;
            car_ = 0;
            driver_ = 0;
            select2_ = 0;
            grade_ = 0;
            wait_ = 0;
            if (state_ == STATE_COURSE) {
                courseIndex_ = 0;
                stageIndex_ = 0;
            }
        }

        /// <summary>
        /// Shows str for 20 draws through text_ and wait_.
        /// </summary>
        private void ShowText(String str) {
            text_ = str;
            wait_ = 20;
        }

        public override bool Resume() {
            return base.Resume();
        }

        /// <summary>
        /// Applies the accumulated addRank_ through RankUp, frees the chart images, and stamps
        /// lngs[6] with the current time, which Init measures from the next time the form opens.
        /// </summary>
        public override bool Finish() {
            base.Finish();
            if (addRank_ > 0) {
                apdat_.RankUp(addRank_);
            }
            if (imgCircuits_ != null) {
                for (int i = 0; i < imgCircuits_.Length; i++) {
                    if (imgCircuits_[i] != null) {
                        imgCircuits_[i].Dispose();
                    }
                }
                imgCircuits_ = null;
            }
            apdat_.save_.lngs[0x6] = AppData.GetTimeMillis();
            return true;
        }

        public override bool CheckMainWindow() {
            return false;
        }

        private int GetScrollShowMax() {
            // Number of rows that fit between the top margin and the status line: (height - 28) /
            // 14, which is 20 rows at a height of 320.
            return (view_.GetGameHeight() - 10 - 14 - 6 + 2) / 14;
        }

        /// <summary>
        /// Drops the low 16 bits, where Draw puts row or stage numbers, and returns the field
        /// behind each code; other codes go to the base class. For example, 131072 | 5 masks to
        /// 131072 and returns select_.
        /// </summary>
        public override int GetTouchValue(int type, int index) {
            type = (int)(type & 0xffff0000);
            if (type == 131072) {
                return select_;
            } else if (type == 1376256) {
                return select2_;
            } else if (type == 1769472) {
                return stageIndex_;
            } else if (type == 262144) {
                return scrollValue_;
            }
            return base.GetTouchValue(type, index);
        }

        /// <summary>
        /// Mirror of GetTouchValue: the masked code chooses which cursor field receives value, and
        /// other codes are passed to the base class.
        /// </summary>
        public override void SetTouchValue(int type, int value) {
            type = (int)(type & 0xffff0000);
            if (type == 131072) {
                select_ = value;
            } else if (type == 1376256) {
                select2_ = value;
            } else if (type == 1769472) {
                stageIndex_ = value;
            } else if (type == 262144) {
                scrollValue_ = value;
            } else {
                base.SetTouchValue(type, value);
            }
        }

        /// <summary>
        /// A touch on component 17, which the terrain screen registers, moves the probe to the
        /// touch point. Every event is still passed to the base handler.
        /// </summary>
        public override bool OnTouchEvent(TouchEvent e) {
            int componentId = e.component.id;
            if (componentId == 17) {
                terrainPointX_ = e.x;
                terrainPointY_ = e.y;
            }
            return base.OnTouchEvent(e);
        }
    }
}
