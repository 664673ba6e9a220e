/// <summary>
/// Turns a bonus's category, subcategory and quantity into a sprite key, with one mapping for
/// login-bonus icons and another for HUD icons. Most inputs fall through to the
/// "LC_login_{category}_{subcategory}" pattern, and a few categories override it with fixed keys or
/// a quantity tier.
/// </summary>
public class SMDImageUtil {

	public SMDImageUtil () {
	}

	public static string GetLoginBonusIconKey ( int a_category, int a_subcategory, int a_quantity ) {

		string key = string.Empty;

		switch ( a_category ) {

				// XPボーナス
				case 25:	// DailyBonus.Category.XPBonus

					if ( a_subcategory == 1 ) {

						int num = 0;
						// The quantity picks a tier: 10000 or more gives 2, 5000 to 9999 gives 1,
						// and anything lower gives 0. For example, quantity 7500 yields
						// "LC_login_25_1_1".
						if ( a_quantity >= 10000 ) {
							num = 2;
						} else if ( a_quantity >= 5000 ) {
							num = 1;
						}

						key = string.Format ( "LC_login_{0}_{1}_{2}", a_category, a_subcategory, num );
					} else {

						key = string.Format ( "LC_login_{0}_{1}", a_category, a_subcategory );
					}
					break;

				// カギ
				case 7:		// DailyBonus.Category.DailyRoulette
				case 8:		// DailyBonus.Category.ContinuousRoulette
					// Both categories ignore the subcategory and share one key each, so category 8
					// with any subcategory yields "LC_login_8_0".
					key = string.Format ( "LC_login_{0}_{1}", a_category, 0 );
					break;

				// コイン
				case 32:	// DailyBonus.Category.MysteryCoin
					// The subcategory is ignored here, so every category-32 input gets the suffix
					// 0.
					key = string.Format ( "LC_login_{0}_0", a_category );
					break;

				// それ以外
				default:
					key = string.Format ( "LC_login_{0}_{1}", a_category, a_subcategory );
					break;
		}

		return key;
	}

	public static string GetHUDIconKey ( int a_category, int a_subcategory, int a_quantity ) {

		string key = string.Empty;

		switch ( a_category ) {

				// XPボーナス
				case 25:	// DailyBonus.Category.XPBonus

					// ソーシャルの場合はアイコン切り替え
					if ( a_subcategory == 2 ) {

						key = "adv_icon_skill";

					// チケット対応
					} else if ( a_subcategory == 3 ) {

						key = "adv_item_tiket00";
					} else if ( a_subcategory == 4 ) {

						key = "adv_item_tiket01";
					} else if ( a_subcategory == 5 ) {

						key = "adv_item_tiket02";
					} else if ( a_subcategory == 1 ) {

						int num = 0;
						if ( a_quantity >= 10000 ) {
							num = 2;
						} else if ( a_quantity >= 5000 ) {
							num = 1;
						}

						// D2 pads the tier to two digits, so quantity 12000 yields "LC_item_xp02"
						// and quantity 100 yields "LC_item_xp00".
						key = string.Format ( "LC_item_xp{0:D2}", num );
					} else {
						// Any other subcategory of category 25 returns the literal text "null",
						// which is not a null reference.
						key = "null";
					}
					break;

				// コイン
				case 26:	// DailyBonus.Category.MysteryGiftCoin
					key = "adv_item_coin";
					break;

				// ドラゴンガチャ
				case 24:
					// Category 24 returns an empty key instead of a generated one.
					key = string.Empty;
					break;

				// コイン
				case 32:	// DailyBonus.Category.MysteryCoin
					key = string.Format ( "LC_login_{0}_0", a_category );
					break;

				// 鍵
				case 1:
					// Only subcategory 20 of category 1 gets a fixed sprite; every other
					// subcategory uses the generic pattern.
					if ( a_subcategory == 20 ) {
						key = "icon_old_event_key";
					} else {
						key = string.Format ( "LC_login_{0}_{1}", a_category, a_subcategory );
					}
					break;
				default:
					key = string.Format ( "LC_login_{0}_{1}", a_category, a_subcategory );
					break;
		}

		return key;
	}
}
