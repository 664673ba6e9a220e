//---------------------------------------------------------------------------
/**
 *	@file	CompanionData.cs
 *	@brief	パートナー(キャラクター)の表(GameMain.mCompanionData)
 */
//---------------------------------------------------------------------------
public class CompanionData
{
	/**	番号(mCompanionData の添字)	*/
	public int index;
	/**	名前(Localization のキー)	*/
	public string name;
	/**	アイコン名	*/
	public string iconName;
	/**	最大レベル	*/
	public int maxLevel;
	/**	分類(一覧の見出し)	*/
	public int category;

	//--- 表示(Partner)と特技(SkillEffectPlayer)の分 ---
	public enum MOTION
	{
		/// <summary>
		/// Values index MOTION_FILE in order. MAXNUM equals the number of files and is not itself a
		/// motion.
		/// </summary>
		STAY0 = 0,
		WIN,
		HIT0,
		JUMPUP,
		JUMPDOWN,
		MAXNUM
	}
	// MOTION ごとのモーションのファイル(model.json からの相対パス)
	private static readonly string[] MOTION_FILE = new string[]
	{
		"motions/wait00.mtn",
		"motions/win00.mtn",
		"motions/hit00.mtn",
		"motions/jumpup00.mtn",
		"motions/jumpdown00.mtn",
	};

	/**	特技の段階ごとの演出	*/
	public class SkillEffect
	{
		// 文字・効果 A〜D・背景の SS アニメ、効果音(空なら無し)
		public string efcText = string.Empty;
		public string efcA = string.Empty;
		public string efcB = string.Empty;
		public string efcC = string.Empty;
		public string efcD = string.Empty;
		public string efcBack = string.Empty;
		public string soundName = string.Empty;
		// 効果 A〜D を出すまでのコマ数(30 コマで 1 秒)
		public int efcDelayA;
		public int efcDelayB;
		public int efcDelayC;
		public int efcDelayD;
		// 入り・降り・上がり・着地のそれぞれの消え方(0 ジャンプ、1 フェード、2 ジャンプしながらフェード)
		public int[] fadeType = new int[4];
		/// <summary>
		/// These defaults are what GetSkillEffectData returns when a companion has no effect entry
		/// for a rank.
		/// </summary>
		public float jumpDownTime = 0.4f;
		public float actionTime = 1.0f;
		public float jumpUpTime = 0.4f;
		// 特技のモーション
		public string motionFile = "motions/skill00.mtn";

		/**	演出を読む(SS アニメ 6 つ、効果音、コマ数 4 つ、消え方 4 つ、時間 3 つ、モーション)	*/
		public void deserialize(JALTAROBinaryReader stream)
		{
			// The read order must match the file exactly: seven strings, four delays, four fade
			// types, three floats, then the motion path. A change here shifts every field read
			// after it.
			efcText = stream.ReadUTF(false);
			efcA = stream.ReadUTF(false);
			efcB = stream.ReadUTF(false);
			efcC = stream.ReadUTF(false);
			efcD = stream.ReadUTF(false);
			efcBack = stream.ReadUTF(false);
			soundName = stream.ReadUTF(false);
			efcDelayA = stream.ReadInt();
			efcDelayB = stream.ReadInt();
			efcDelayC = stream.ReadInt();
			efcDelayD = stream.ReadInt();
			// Reads exactly four ints, because fadeType is created with length 4.
			for (int i = 0; i < fadeType.Length; i++)
			{
				fadeType[i] = stream.ReadInt();
			}
			jumpDownTime = stream.ReadFloat();
			actionTime = stream.ReadFloat();
			jumpUpTime = stream.ReadFloat();
			motionFile = stream.ReadUTF(false);
		}
	}

	/**	モーションの分類(Constants.Partner.MOTIONTYPE)	*/
	public int motionType;
	/**	同じキャラクターの元の姿のパートナー番号(無ければ -1)	*/
	public int baseIndex = -1;
	/**	背が高い(表示を小さめにする)	*/
	public bool tall;
	/**	Live2D モデルのキー(2体組なら2つ)	*/
	public string[] modelKeys = new string[0];
	/**	特技の名前・説明・補足の Localization キー(特技の段階ごと、1 から)	*/
	public string[] skillNameKeys = new string[0];
	public string[] skillDescKeys = new string[0];
	public string[] skillSubDescKeys = new string[0];
	/**	特技の段階ごとの効果の番号と演出(0 から)	*/
	public int[] skillFunc = new int[0];
	public SkillEffect[] skillEffect = new SkillEffect[0];

	/**	表の1行を読む(番号から特技の演出まで、上の項目の順。配列は数のあとに並ぶ)	*/
	public void deserialize(JALTAROBinaryReader stream)
	{
		// Fields are read in declaration order, and each array is read as a count followed by its
		// elements, so this order must match the table file.
		index = stream.ReadInt();
		name = stream.ReadUTF(false);
		iconName = stream.ReadUTF(false);
		maxLevel = stream.ReadInt();
		category = stream.ReadInt();
		motionType = stream.ReadInt();
		baseIndex = stream.ReadInt();
		tall = stream.ReadBool();
		modelKeys = stream.ReadUTFArray();
		skillNameKeys = stream.ReadUTFArray();
		skillDescKeys = stream.ReadUTFArray();
		skillSubDescKeys = stream.ReadUTFArray();
		skillFunc = stream.ReadIntArray();
		// Reads the count first, then one SkillEffect block per entry, each in the layout shown in
		// SkillEffect.deserialize.
		skillEffect = new SkillEffect[stream.ReadInt()];
		for (int i = 0; i < skillEffect.Length; i++)
		{
			skillEffect[i] = new SkillEffect();
			skillEffect[i].deserialize(stream);
		}
	}

	public int ModelCount
	{
		get { return modelKeys.Length; }
	}

	public string GetModelKey(int a_index)
	{
		// Not range-checked. An index outside 0..ModelCount-1 throws.
		return modelKeys[a_index];
	}

	public bool IsTall()
	{
		return tall;
	}

	public static string GetMotionFile(MOTION a_motion)
	{
		return MOTION_FILE[(int)a_motion];
	}

	public string GetSkillName(int a_rank)
	{
		return GetLocalizedKey(skillNameKeys, a_rank);
	}

	public string GetSkillDesc(int a_rank)
	{
		return GetLocalizedKey(skillDescKeys, a_rank);
	}

	public string GetSkillSubDesc(int a_rank)
	{
		return GetLocalizedKey(skillSubDescKeys, a_rank);
	}

	// 段階 a_rank(1 から)のキーの文(無ければ空)
	private static string GetLocalizedKey(string[] a_keys, int a_rank)
	{
		// Ranks start at 1: rank 1 reads key [0]. Rank 0, a negative rank, or a rank past the end
		// returns an empty string without calling Localization.
		int i = a_rank - 1;
		return (i >= 0 && i < a_keys.Length) ? Localization.Get(a_keys[i]) : string.Empty;
	}

	public int GetSkillFuncData(int a_rank)
	{
		// Unlike the name keys, this array is indexed from 0: rank 0 reads skillFunc[0]. Out of
		// range returns 0.
		return (a_rank >= 0 && a_rank < skillFunc.Length) ? skillFunc[a_rank] : 0;
	}

	/**	特技の演出(無ければ何も出さない演出)	*/
	public SkillEffect GetSkillEffectData(int a_rank)
	{
		// The fallback is a new SkillEffect with the defaults above: no animations, fade type 0
		// for all phases, times of 0.4, 1.0 and 0.4, and skill00 as the motion. Changes made to it
		// are not kept.
		return (a_rank >= 0 && a_rank < skillEffect.Length && skillEffect[a_rank] != null) ? skillEffect[a_rank] : new SkillEffect();
	}

	public string GetSkillMotionFile(int a_rank)
	{
		return GetSkillEffectData(a_rank).motionFile;
	}

	/**	a_phase(0 入り、1 降り、2 上がり、3 着地)の消え方	*/
	public int GetSkillFadeType(int a_phase, int a_rank, int a_modelIndex)
	{
		// a_phase is not range-checked and must be 0..3.
		return GetSkillEffectData(a_rank).fadeType[a_phase];
	}

	public float GetSkillJumpDownTime(int a_rank, int a_modelIndex)
	{
		return GetSkillEffectData(a_rank).jumpDownTime;
	}

	public float GetSkillActionTime(int a_rank, int a_modelIndex)
	{
		return GetSkillEffectData(a_rank).actionTime;
	}

	public float GetSkillJumpUpTime(int a_rank, int a_modelIndex)
	{
		return GetSkillEffectData(a_rank).jumpUpTime;
	}
}
