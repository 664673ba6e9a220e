// イベントマップごとの特別な説明のフラグ定義
public class EventNoticeEnum {
    // ビンゴ以外
    public enum EventStarNotice {
        /// <summary>
        /// Star-path notices count up from 0, so FIRST_ROADBLOCK_RELEASE is 1 and
        /// FIRST_ROADBLOCK_ADV is 2.
        /// </summary>
        FIRST_ROADBLOCK_BEFORE = 0,     //まだ★通路がない時に実行する
        FIRST_ROADBLOCK_RELEASE,        //★通路が解放された時に実行する
        FIRST_ROADBLOCK_ADV,            //★通行証を持たずに★通路を通ったら実行する

        COMPLETE_EVENT                  = 99,   //スターゲット達成時に実行する
    }

    // ラビリンス
    public enum EventLabyrinthNotice {
        /// <summary>
        /// Labyrinth notices start at 100, apart from the star-path values; the members that follow
        /// are 101 to 104.
        /// </summary>
        NONE = 100,
        FIRST_COURSE_IN,            // 初めてラビリンスを開く
        OPEN_NEWCOURSE,             // 始めて開放したコースを開く
        REPEAT_PLAY_COURSE,         // コースをリプレイする
        COMPLETE_EVENT,             // コースをクリアする

        LABYRINTH_NOTICE_MAX        = 199,
    }
};
