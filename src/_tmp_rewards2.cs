public class DailyChallengeSheetItem : UnityEngine.MonoBehaviour {}
public class StoryDemoData {}
public class StoryDemoManager : UnityEngine.MonoBehaviour {}
public class AdvRewardData {}
public partial class RoadBlockDialog : DialogBase {}
public partial class RoadBlockDialog { public enum SELECT_ITEM {A} }
