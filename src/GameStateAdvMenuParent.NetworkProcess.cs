/*
 * Drives the ADV menu's server communication as a state machine that a coroutine advances once per
 * frame. Each pass reads mNetworkState's status and does one of two things: it issues one request
 * through mGame and moves to the matching _WAIT state, or it polls GameMain's static
 * CheckDone/Succeed flags for the request already in flight. The main chain runs maintenance,
 * campaign, auth, game profile, login bonus, segment, gem count, master tables, rewards, all
 * items, support/gift/purchase checks, mail and gasha info, and mNetworkMode picks shortcuts and
 * exit points along the way. Finished paths set mNetworkProcessComplete and park in NETWORK_WAIT.
 * Failures either head for a title-return dialog or show a retry dialog and park in NETWORK_WAIT.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// ADVメニュー画面親ステート.
/// </summary>
public partial class GameStateAdvMenuParent : GameState
{
	/// <summary>
	/// 通信状態を毎フレーム確認する
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator UpdateNetworkProcess()
	{
		// ネットワーク通信系処理
		for(;;)
		{
			// The status is read once per pass, so each frame handles exactly one case; Change
			// only requests the next state, which the Update call at the bottom of the loop
			// applies.
			switch (this.mNetworkState.GetStatus())
			{
				//------------
			case NetworkState.NETWORK_WAIT :
				// Idle state: completed runs and runs stopped by an error dialog all land here,
				// and the loop just keeps yielding until some other code changes mNetworkState.
				break;

				//------------
			case NetworkState.NETWORK_PROLOGUE :
				// The maintenance check is held back while the main state is TEAM_MAIN or WAIT; in
				// those states this case re-tests every frame and does nothing else.
				if (mState.GetStatus() != STATE.TEAM_MAIN 
					&& mState.GetStatus() != STATE.WAIT)
				{
					NetworkProcessMode bak_mode = mNetworkMode;

					mNetworkState.Change(NetworkState.NETWORK_MAINTENANCE);
				}
				break;

				//------------
			case NetworkState.NETWORK_MAINTENANCE :
				this.mNetworkConnectDone[(int)Server.EventType.GET_MAINTENANCEPROFILE] = false;
				this.mNetworkConnectDone[(int)Server.EventType.GET_MAINTENANCEPROFILE] = true;
				
				// Starts the maintenance-profile request; its outcome arrives later through
				// GameMain.mMaintenanceProfileCheckDone and mMaintenanceProfileSucceed, which the
				// next state polls.
				mGame.Network_GetMaintenanceProfile(string.Empty, string.Empty);
				mNetworkState.Change(NetworkState.NETWORK_MAINTENANCE_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_MAINTENANCE_WAIT :
				// Until the done flag is set this case falls through to the yield, so the wait
				// lasts as many frames as the request takes; there is no timeout here.
				if (GameMain.mMaintenanceProfileCheckDone)
				{
					// On success, global maintenance is tested before ADV maintenance, so when
					// both flags are set the player is sent to the title rather than the map.
					if (GameMain.mMaintenanceProfileSucceed)
					{
						// 取得が完了し、成功
						if (GameMain.MaintenanceMode)
						{
							// メンテナンス中はメッセージを表示して終わり
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else if (GameMain.Adv_MaintenanceMode)
						{
							// イベント中はメッセージを表示して終わり
							mNetworkState.Change(NetworkState.ADV_MAINTENANCE_RETURN_MAP);
						}
						else
						{
							// 取得が完了し、成功して、メンテナンスではない
							mNetworkState.Change(NetworkState.NETWORK_CAMPAIGN);
						}
					}
					else
					{
						// 取得が完了し、失敗
						SetStartGrayOut();
						// A failed maintenance fetch greys out the screen and shows a retry-only
						// dialog whose close handler is OnMaintenancheCheckErrorDialogClosed, then
						// parks the machine in NETWORK_WAIT.
						mGame.CreateConnectErrorMaintenaceDialog(ConnectCommonErrorDialog.STYLE.RETRY, OnMaintenancheCheckErrorDialogClosed, 2);
						// 失敗時はリトライのみ
						mNetworkState.Change(NetworkState.NETWORK_WAIT);
					}
				}
				break;
				
				//------------
			case NetworkState.NETWORK_CAMPAIGN:
				// Starts the campaign check, whose done and succeed flags are polled in
				// NETWORK_CAMPAIGN_WAIT.
				this.mGame.Network_CampaignCheck(true);
				mNetworkState.Change(NetworkState.NETWORK_CAMPAIGN_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_CAMPAIGN_WAIT:
				if (GameMain.mCampaignCheckDone) 
				{
					// A failed campaign check is not treated as an error; only the banner fetch is
					// skipped, and the next state is chosen the same way in both cases.
					if (GameMain.mCampaignCheckSucceed)
					{
						this.mGame.GetCampaignBanner(true);
					}
					// 取得が完了し、成功 or 失敗(キャンペーン情報を持たない)
					SwitchNetworkStateForEachMode();
				}
				break;
				
				//------------
			case NetworkState.NETWORK_AUTH :
				this.mNetworkConnectDone[(int)Server.EventType.USERAUTH] = false;
				this.mNetworkConnectDone[(int)Server.EventType.USERAUTH] = true;
				
				// Starts user authentication; NETWORK_AUTH_WAIT reads mUserAuthSucceed,
				// mUserAuthTransfered and mUserAuthErrorCode once mUserAuthCheckDone is set.
				mGame.Network_UserAuth();
				mNetworkState.Change(NetworkState.NETWORK_AUTH_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_AUTH_WAIT :
				if (GameMain.mUserAuthCheckDone)
				{
					bool auth_success = GameMain.mUserAuthSucceed;
					if (auth_success)
					{
						// 認証成功
						if (!GameMain.mUserAuthTransfered)
						{
							NetworkProcessMode bak_mode = mNetworkMode;
							switch (mNetworkMode) {
							// ゲームスタート時
							case NetworkProcessMode.INIT:
								break;
							case NetworkProcessMode.INIT_MASTERTABLE:
								break;
							}
							
							// 被引き継ぎではない
							mNetworkState.Change(NetworkState.NETWORK_GAMEINFO);
						}
						else
						{
							// 被引き継ぎなのでタイトルへ戻す
							mNetworkState.Change(NetworkState.AUTHERROR_RETURN_TITLE);
						}
					}
					else
					{
						// 認証失敗
						Server.ErrorCode code = GameMain.mUserAuthErrorCode;
						// The MAINTENANCE_MODE error code goes straight to the maintenance title
						// return with no retry; any other code shows the auth retry dialog and
						// parks in NETWORK_WAIT. Most later WAIT states handle failure the same
						// way.
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_AUTH_ERROR_RETRY, new GameMain.OnConnectRetry(this.OnConnectErrorRetry));
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				
				//------------
			case NetworkState.NETWORK_GAMEINFO :
				this.mNetworkConnectDone[(int)Server.EventType.GET_GAMEPROFILE] = false;
				this.mNetworkConnectDone[(int)Server.EventType.GET_GAMEPROFILE] = true;
				
				// Starts the game-profile request, polled through mGameProfileCheckDone and
				// mGameProfileSucceed.
				mGame.Network_GetGameProfile(string.Empty, string.Empty);
				mNetworkState.Change(NetworkState.NETWORK_GAMEINFO_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_GAMEINFO_WAIT :
				if (GameMain.mGameProfileCheckDone)
				{
					bool succeed = GameMain.mGameProfileSucceed;
					if (succeed == true)
					{
						// 取得が完了し、成功
						NetworkProcessMode bak_mode = mNetworkMode;
						switch (mNetworkMode)
						{
							// ゲームスタート時
						case NetworkProcessMode.INIT:
							break;
						case NetworkProcessMode.INIT_MASTERTABLE:
							break;
							
						}
						// Whatever the mode, a successful game profile is always followed by the
						// login-bonus request.
						mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS);
					}
					else
					{
						// 取得が完了し、失敗
						SetStartGrayOut();
						mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GAMEINFO_FAILED_RETRY, this.OnConnectErrorRetry);
						// 失敗時はリトライのみ
						mNetworkState.Change(NetworkState.NETWORK_WAIT);
					}
				}
				break;
				
				//------------
			case NetworkState.NETWORK_GETLOGINBONUS:
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_LOGIN_BONUS] = false;
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_LOGIN_BONUS] = true;
				
				// Starts the login-bonus request; NETWORK_GETLOGINBONUS_WAIT branches on
				// mNetworkMode once mLoginBonusCheckDone is set.
				mGame.Network_LoginBonus();
				mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_GETLOGINBONUS_WAIT:
				if (GameMain.mLoginBonusCheckDone)
				{
					bool succeed = GameMain.mLoginBonusSucceed;
					if(succeed)
					{
						//ログインボーナス取得を確認
						mGame.DoLoginBonusServerCheck = false;
						NetworkProcessMode bak_mode = mNetworkMode;
						switch (mNetworkMode) {
						// メール取得を伴う遷移
						case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
						case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
							// When login data is present, the support, gift, support-purchase and
							// ADV mail timestamps are all set to the same UnitLocalTimeEpoch
							// value.
							if(mGame.mLoginBonusData.HasLoginData)
							{
								//タイムリミット等を更新
								mGame.mPlayer.Data.LastGetSupportTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetGiftTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
							}
							mNetworkState.Change(NetworkState.NETWORK_SUPPORT_GIFT_CHECK);
							break;
						default:
							// The default path belongs to the startup chain: it refreshes the same
							// four timestamps when login data exists, then continues with the
							// segment profile.
							if(mGame.mLoginBonusData != null && mGame.mLoginBonusData.HasLoginData)
							{
								//タイムリミット等を更新
								mGame.mPlayer.Data.LastGetSupportTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetGiftTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
							}

							// 取得が完了し、成功
							mNetworkState.Change(NetworkState.NETWORK_SEGMENTINFO);
							break;
						}
					}
					else
					{
						// 取得が完了し、失敗
						SetStartGrayOut();
						mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_BONUS_FAILED_RETRY, this.OnConnectErrorRetry);
						// 失敗時はリトライのみ
						mNetworkState.Change(NetworkState.NETWORK_WAIT);
					}
				}
				break;
				
				//------------
			case NetworkState.NETWORK_SEGMENTINFO:
				this.mNetworkConnectDone[(int)Server.EventType.GET_MASTER_VERSION] = false;
				this.mNetworkConnectDone[(int)Server.EventType.GET_MASTER_VERSION] = true;
				// Starts the segment-profile request, polled through mSegmentProfileCheckDone,
				// mSegmentProfileSucceed and mSegmentProfileErrorCode.
				mGame.Network_GetSegmentProfile(string.Empty, string.Empty);
				mNetworkState.Change(NetworkState.NETWORK_SEGMENTINFO_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_SEGMENTINFO_WAIT:
				if (GameMain.mSegmentProfileCheckDone)
				{
					bool succeed = GameMain.mSegmentProfileSucceed;
					if (succeed == true)
					{
						// 取得が完了し、成功
						NetworkProcessMode bak_mode = mNetworkMode;
						switch (mNetworkMode)
						{
							// ゲームスタート時
						case NetworkProcessMode.INIT:
							break;

						case NetworkProcessMode.INIT_MASTERTABLE:
							break;
						}
						// A successful segment profile leads to the gem-count request, which then
						// decides between the master-table version check and a direct download.
						mNetworkState.Change(NetworkState.NETWORK_GEMCHECK);
					}
					else
					{
                        //Segment failed
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mSegmentProfileErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_SEGMENTINFO_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				
				//-----------
			case NetworkState.NETWORK_GETALLITEM:
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_ALL_ITEM] = false;
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_ALL_ITEM] = true;
				
				// Starts the request for all ADV items; the outcome and the next step depend on
				// mNetworkMode.
				mGame.Network_AdvGetAllItem();
				mNetworkState.Change(NetworkState.NETWORK_GETALLITEM_WAIT);
				break;
				
				//-----------
			case NetworkState.NETWORK_GETALLITEM_WAIT:
				if (GameMain.mAdvGetAllItemCheckDone) 
				{
					bool succeed = GameMain.mAdvGetAllItemSucceed;
					if (succeed)
					{
						NetworkProcessMode bak_mode = mNetworkMode;
						// MAINTENANCE_GETALLITEM ends the run here. MAINTENANCE_GETALLITEM_GETMAIL
						// goes on to the login bonus, which then leads to the support/gift checks
						// and mail. Any other mode branches on the team ADV tutorial.
						switch (mNetworkMode) {
						// お知らせから遷移
						case NetworkProcessMode.MAINTENANCE_GETALLITEM:
							mNetworkProcessComplete = true;
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
							break;
						case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
							mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS);
							break;
						default:
							//通常プロセスならSupport,Gift取得
							if(mGame.mTutorialManager.IsTeamAdvTutorialCompleted())
							{
								mNetworkState.Change(NetworkState.NETWORK_SUPPORT_GIFT_CHECK);
							}
							//ADVプロセスなら報酬確認へ
							else
							{
								mNetworkState.Change(NetworkState.NETWORK_GETREWARDINFO);
							}
							break;
						}
					}
					else
					{
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mAdvGetAllItemErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_ALL_ITEM_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				
				//------------
			case NetworkState.NETWORK_CHECKMASTERTABLE:
				this.mNetworkConnectDone[(int)Server.EventType.ADV_CHECK_MASTER_VERSION] = false;
				this.mNetworkConnectDone[(int)Server.EventType.ADV_CHECK_MASTER_VERSION] = true;
				
				// Starts the ADV master-table version check; success always proceeds to
				// NETWORK_GETMASTERTABLE.
				mGame.Network_AdvCheckMasterTableVer();
				mNetworkState.Change(NetworkState.NETWORK_CHECKMASTERTABLE_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_CHECKMASTERTABLE_WAIT:
				if (GameMain.mAdvCheckMasterTableVerCheckDone) 
				{
					bool succeed = GameMain.mAdvCheckMasterTableVerSucceed;
					if (succeed)
					{
						NetworkProcessMode bak_mode = mNetworkMode;
						switch (mNetworkMode) {
						// ゲームスタート時
						case NetworkProcessMode.INIT:
							break;
						case NetworkProcessMode.INIT_MASTERTABLE:
							break;
						}
						
						mNetworkState.Change(NetworkState.NETWORK_GETMASTERTABLE);
					}
					else
					{
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mAdvCheckMasterTableVerErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_CHECK_MASTERTABLE_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				
				//-----------
			case NetworkState.NETWORK_GETMASTERTABLE:
				// The save data builds the list of master tables to request. A null list skips the
				// download and goes straight to NETWORK_SET_REWARD.
				List<AdvMasterDataInfo> list = mGame.mPlayer.AdvSaveMasterTableData.CreateGetMasterTableInfo();
				if(list != null){
					this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_MASTER_TABLE_DATA] = false;
					this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_MASTER_TABLE_DATA] = true;

					mGame.Network_AdvGetMasterTableData(list);
					mNetworkState.Change(NetworkState.NETWORK_GETMASTERTABLE_WAIT);
				}
				else{
					mNetworkState.Change(NetworkState.NETWORK_SET_REWARD);
				}

				break;
				
				//-----------
			case NetworkState.NETWORK_GETMASTERTABLE_WAIT:
				if (GameMain.mAdvGetMasterTableDataCheckDone)
				{
					bool succeed = GameMain.mAdvGetMasterTableDataSucceed;
					if (succeed)
					{
						NetworkProcessMode bak_mode = mNetworkMode;
						switch (mNetworkMode) {
						// ゲームスタート時
						case NetworkProcessMode.INIT:
							break;
						case NetworkProcessMode.INIT_MASTERTABLE:
							break;
						}
						
						// Downloaded master tables are saved only after the server reports
						// success, before the reward step runs.
						mGame.SaveMTData();
						
						mNetworkState.Change(NetworkState.NETWORK_SET_REWARD);
					}
					else
					{
						Server.ErrorCode code = GameMain.mAdvGetMasterTableDataErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							// 取得が完了し、失敗
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_MASTERTABLE_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				
				//--------	
			case NetworkState.NETWORK_GETGASHAINFO:
				// While GetGashaInfoNow is true the request is not sent, and this case re-tests
				// every frame until it clears.
				if(GetGashaInfoNow)break;
				
				mGame.Network_AdvGetGashaInfo();
				mNetworkState.Change(NetworkState.NETWORK_GETGASHAINFO_WAIT);
				break;
			//--------	
			case NetworkState.NETWORK_GETGASHAINFO_WAIT:
				if (GameMain.mAdvGetGashaInfoCheckDone)
				{					
					bool succeed = GameMain.mAdvGetGashaInfoSucceed;
					if (succeed)
					{
						switch (mNetworkMode) {
						case NetworkProcessMode.MAINTENANCE_GASHAINFO:
							break;
						}
				
						// An empty gasha list is retried at most once. If the gasha ADV tutorial
						// is not complete, it is marked complete, saved and the info re-requested;
						// on the second empty result the tutorial counts as complete, so the
						// no-gasha error dialog is shown and the run ends.
						if(this.mGame.mAdvGashaInfoDict.Count <= 0)
						{
							if (!SingletonMonoBehaviour<GameMain>.Instance.mTutorialManager.IsGashaAdvTutorialCompleted())
							{
								mGame.mTutorialManager.GashaAdvTutorialComplete();
								mGame.Save();
								// ガシャ情報を再取得
								mNetworkState.Change(NetworkState.NETWORK_GETGASHAINFO); 
							}
							else
							{
								//購入ガシャなしメッセージ
								ShowNetworkErrorDialog();								
								
								mNetworkProcessComplete = true;
								mNetworkState.Change(NetworkState.NETWORK_WAIT);
							}
						}
						else
						{
							// Collects the banners of every gasha info into one LinkBannerSetting
							// so that a single link-banner request downloads all of them.
							LinkBannerSetting bns = new LinkBannerSetting();
							
							foreach(AdvGashaInfo gashaInfoData in this.mGame.mAdvGashaInfoDict.Values)
							{								
								for(int i=0;i < gashaInfoData.manifest.linkBnSetting.BannerList.Count;i++)
								{
									// Only banner entries whose Action is "ADV_GASHA_BN" are
									// copied; every other entry in the manifest is skipped.
									if(gashaInfoData.manifest.linkBnSetting.BannerList[i].Action != "ADV_GASHA_BN") continue;
									
									LinkBannerDetail setting = new LinkBannerDetail{
										Action = gashaInfoData.manifest.linkBnSetting.BannerList[i].Action,
										Param = gashaInfoData.manifest.linkBnSetting.BannerList[i].Param,
										FileName = gashaInfoData.manifest.linkBnSetting.BannerList[i].FileName
										};

#region CS001
// バナー情報に_oldが付いているとDL処理で表示がおかしくなるので、こっそりはずす
// 大元はマニフェスト
									if (System.IO.Path.GetFileNameWithoutExtension(setting.FileName).LastIndexOf("_old") != -1)
									{
										// Removes the last "_old" from the full file name, for
										// example "gasha01_old.png" becomes "gasha01.png". The
										// test looks only at the name without its extension.
										setting.FileName = setting.FileName.Remove(
											setting.FileName.LastIndexOf("_old"), "_old".Length);
									}
#endregion
									bns.BannerList.Add(setting);
									
									// BaseURL is taken from the first gasha info that contributes
									// a banner and is not overwritten by later ones.
									if(bns.BaseURL == string.Empty)
									{
										bns.BaseURL = gashaInfoData.manifest.linkBnSetting.BaseURL;
									}

								}
							}
							
							// The completion flag is cleared before the banner request starts; the
							// request reports back through OnGetGashaLinkBannerComplete.
							this.mGetGashaBannerComplete = false;
							
							LinkBannerManager.Instance.GetLinkBannerRequest(mGashaLBRequest, bns, OnGetGashaLinkBannerComplete, false);
							// The network run is marked complete right after the banner request is
							// issued, without waiting for the banner download.
							mNetworkProcessComplete = true;
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
					else
					{
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mAdvGetGashaInfoErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_GASHA_INFO_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
			//--------
			case NetworkState.NETWORK_GETREWARDINFO:
                int[] rewardArray = null;

				switch (mNetworkMode) {
				case NetworkProcessMode.INIT:
				case NetworkProcessMode.INIT_MASTERTABLE:
					// Both INIT modes request the same two fixed reward ids; every other mode asks
					// GetFirstClearRewardList.
					rewardArray = new int[]{ 150385,150420 };
					break;
				default:
                    rewardArray = GetFirstClearRewardList();
					break;
				}

				// The request is skipped only when there is no reward list and the PG event has
				// not expired. An expired event takes the else branch even with a null list.
				if(rewardArray == null
					&& mGame.CheckAdvPGEventExpired() != true)
				{
					if(mNetworkMode == NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL)
					{
                        mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS);
					}
					else
					{
						mNetworkProcessComplete = true;
						mNetworkState.Change(NetworkState.NETWORK_WAIT);
					}
				}
				else
				{
					//PGEvent用
					int[] PGEventRewardList = mGame.GetPGEventRewardIdList();
					if(PGEventRewardList != null)
					{
						List<int> addPGEventList = new List<int>();
						for(int i = 0; i < PGEventRewardList.Length; i++)
						{
							addPGEventList.Add(PGEventRewardList[i]);
						}

						if(rewardArray != null)
						{
							for(int i = 0; i < rewardArray.Length; i++)
							{
								addPGEventList.Add(rewardArray[i]);
							}
						}

						// If the PG list is empty and rewardArray was null, the merged list has no
						// entries and rewardArray stays null.
						if(addPGEventList.Count > 0)
						{
							rewardArray = addPGEventList.ToArray();
						}
					}


					//set up reward info request. 

                    if (LastPlayStageData != null)
                    {
                        // CheckRewardListData filters the list against the last played stage's
                        // FirstClearTropy; with no last stage it is called with 0 instead.
                        rewardArray = mGame.CheckRewardListData(rewardArray, LastPlayStageData.FirstClearTropy);


                        //余力付きのドロップイベント等の特別取得のリストを付加
                        if (mGame.mPGEvSetRwList != null)
                        {
                            List<int> addSetReward = new List<int>();
                            for (int i = 0; i < mGame.mPGEvSetRwList.Length; i++)
                            {
                                addSetReward.Add(mGame.mPGEvSetRwList[i]);
                            }
                            // The special-acquisition list is cleared right after it is copied, so
                            // it is added to at most one reward request.
                            mGame.mPGEvSetRwList = null;

                            if (rewardArray != null)
                            {
                                for (int i = 0; i < rewardArray.Length; i++)
                                {
                                    addSetReward.Add(rewardArray[i]);
                                }
                            }

                            if (addSetReward.Count > 0)
                            {
                                rewardArray = addSetReward.ToArray();
                            }
                        }
                    }
                    else
                    {
                        rewardArray = mGame.CheckRewardListData(rewardArray, 0);
                    }

					// If the list is still non-null after filtering, reward info is requested.
					// Otherwise the mode decides the next step directly, as the WAIT state would
					// on success.
					if(rewardArray != null)
					{
						mGame.Network_AdvGetRewardInfo(rewardArray, "quest");
						mNetworkState.Change(NetworkState.NETWORK_GETREWARDINFO_WAIT);
					}
					else
					{
						switch (mNetworkMode) {
						case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
							// GetFirstClearRewardFlg is consumed here: it is reset to false and
							// the four mail-related timestamps are refreshed before the run
							// returns to the login bonus.
							if(mGame.GetFirstClearRewardFlg == true)
							{
								mGame.GetFirstClearRewardFlg = false;
								//タイムリミット等を更新
								mGame.mPlayer.Data.LastGetSupportTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetGiftTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
								mGame.LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
							}
							mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS);
							break;
						// ゲームスタート時
						case NetworkProcessMode.INIT:
						case NetworkProcessMode.INIT_MASTERTABLE:
							// If reward data for either fixed id is missing, the team ADV tutorial
							// is marked complete and saved; the INIT run then ends.
							if(mGame.GetRewardListData(150385) == null || mGame.GetRewardListData(150420) == null)
							{
								mGame.mTutorialManager.TeamAdvTutorialComplete();
								mGame.Save();
							}
							mNetworkProcessComplete = true;
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
							break;
						default:
							mNetworkState.Change(NetworkState.NETWORK_GETEVENTPOINT);
							break;
						}
					}
				}

				break;
			//--------
			case NetworkState.NETWORK_GETREWARDINFO_WAIT:
				if (GameMain.mAdvGetRewardInfoCheckDone)
				{					
					bool succeed = GameMain.mAdvGetRewardInfoSucceed;
					if (succeed)
					{
						// 取得が完了し、成功
						switch (mNetworkMode) {
							case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
								if(mGame.GetFirstClearRewardFlg == true)
								{
									mGame.GetFirstClearRewardFlg = false;
									//タイムリミット等を更新
									mGame.mPlayer.Data.LastGetSupportTime = DateTimeUtil.UnitLocalTimeEpoch;
									mGame.mPlayer.Data.LastGetGiftTime = DateTimeUtil.UnitLocalTimeEpoch;
									mGame.mPlayer.Data.LastGetSupportPurchaseTime = DateTimeUtil.UnitLocalTimeEpoch;
									mGame.LastAdvGetMail = DateTimeUtil.UnitLocalTimeEpoch;
								}
								mNetworkState.Change(NetworkState.NETWORK_GETLOGINBONUS);
								break;
							case NetworkProcessMode.INIT:
							case NetworkProcessMode.INIT_MASTERTABLE:
								if(mGame.GetRewardListData(150385) == null || mGame.GetRewardListData(150420) == null)
								{
									mGame.mTutorialManager.TeamAdvTutorialComplete();
									mGame.Save();
								}
								mNetworkProcessComplete = true;
								mNetworkState.Change(NetworkState.NETWORK_WAIT);
								break;
							default:
								mNetworkState.Change(NetworkState.NETWORK_GETEVENTPOINT);
								break;
						}
					}
					else
					{
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mAdvGetRewardInfoErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							// In MAINTENANCE_REWARDINFO mode a failure shows the plain network
							// error dialog and ends the run without a retry; other modes get the
							// retry dialog.
							if (mNetworkMode == NetworkProcessMode.MAINTENANCE_REWARDINFO)
							{
								ShowNetworkErrorDialog();
								mNetworkProcessComplete = true;
								mNetworkState.Change(NetworkState.NETWORK_WAIT);
							}
							else
							{
								SetStartGrayOut();
								mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_REWARD_BENNER_FAILED_RETRY, this.OnConnectErrorRetry);
								mNetworkState.Change(NetworkState.NETWORK_WAIT);
							}
						}
					}
				}
				break;
        //------------
        case NetworkState.NETWORK_SET_REWARD:
        // rewardList is kept after a failed attempt, so a retry resends the same list; it is
        // rebuilt from InitBonusGetFigure only when it is null.
        if(rewardList == null)
        {
            rewardList = mGame.InitBonusGetFigure();
        }

		if(rewardList != null)
		{
            int is_retry = 0;
			// The first attempt creates a new GUID and sends is_retry 0. If mGuID is still set, an
			// earlier attempt was never confirmed, so the same GUID is sent with is_retry 1.
			if(mGuID == null)
			{
				mGuID = System.Guid.NewGuid().ToString();
			}
			else
			{
				is_retry = 1;
			}

            mGame.Network_AdvSetReward(rewardList, null, this.mGuID, is_retry, "quest");

            mNetworkState.Change(NetworkState.NETWORK_SET_REWARD_WAIT);
        }
        else
        {
            // With no reward to set, the run skips the set-reward request and continues with the
            // all-item request.
            mNetworkState.Change(NetworkState.NETWORK_GETALLITEM);
        }

        break;

        //--------
        case NetworkState.NETWORK_SET_REWARD_WAIT:
        if (GameMain.mAdvSetRewardCheckDone)
        {
            if (GameMain.mAdvSetRewardSucceed)
            {
                // 取得が完了し、成功

                //保存
                for (int i = 0; i < rewardList.Length; i++)
                {
                    // On success every sent id is added to AdvGotRewardList and the ADV data is
                    // saved. The GUID and list are then cleared, so the next set-reward starts
                    // fresh with is_retry 0.
                    mGame.mPlayer.AdvSaveData.AdvGotRewardList.Add(rewardList[i]);
                }
                mGame.SaveAdvData(false, false ,false);
				mGuID = null;
				rewardList = null;
				
				switch (mNetworkMode) {
				// ゲームスタート時
				case NetworkProcessMode.INIT:
					break;
				case NetworkProcessMode.INIT_MASTERTABLE:
					break;
				}
				
                mNetworkState.Change(NetworkState.NETWORK_GETALLITEM);
            }
            else
            {
                // 取得が完了し、失敗
                Server.ErrorCode code = GameMain.mAdvSetRewardErrorCode;
                if (code == Server.ErrorCode.MAINTENANCE_MODE)
                {
                    // メンテナンス
                    mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
                }
                else
                {
                    SetStartGrayOut();
                    mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_SET_REWARD_FAILED_RETRY, this.OnConnectErrorRetry);
                    // 失敗時はリトライのみ
                    mNetworkState.Change(NetworkState.NETWORK_WAIT);
                }
            }
        }
        break;
				//------------	
			case NetworkState.NETWORK_SUPPORT_GIFT_CHECK:
				this.mNetworkConnectDone[(int)Server.EventType.MAP_SUPPORT_CHECK] = false; 
				this.mNetworkConnectDone[(int)Server.EventType.MAP_SUPPORT_CHECK] = true;
				// Starts the support check. Its WAIT state looks only at the done flag, so this
				// step and the gift and purchase checks that follow have no failure branch or
				// retry dialog.
				mGame.MapNetwork_SupportCheck(-1);
				mNetworkState.Change(NetworkState.NETWORK_SUPPORT_GIFT_CHECK_WAIT);
				break;
				// 受け取りチェック
				//-----------
			case NetworkState.NETWORK_SUPPORT_GIFT_CHECK_WAIT:
				if(GameMain.mMapSupportCheckDone)
				{
					// MapNetwork_SupportGot is called as soon as the check reports done, before
					// the run moves on to the gift check.
					mGame.MapNetwork_SupportGot();
					switch (mNetworkMode) {
					// ゲームスタート時
					case NetworkProcessMode.INIT:
						break;
					// お知らせから遷移
					case NetworkProcessMode.MAINTENANCE:
						break;
					case NetworkProcessMode.MAINTENANCE_GASHAINFO:
						break;
					case NetworkProcessMode.MAINTENANCE_REWARDINFO:
						break;					
					case NetworkProcessMode.MAINTENANCE_GETALLITEM:
						break;					
					case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
						break;
					case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
						break;
					case NetworkProcessMode.INIT_MASTERTABLE:
						break;
					}
					
					mNetworkState.Change(NetworkState.NETWORK_GIFTCHECK);
				}
				break;
			
				//-----------
			case NetworkState.NETWORK_GIFTCHECK:
				this.mNetworkConnectDone[(int)Server.EventType.MAP_GIFT_CHECK] = false; 
				this.mNetworkConnectDone[(int)Server.EventType.MAP_GIFT_CHECK] = true;
				// Starts the gift check; once it is done, MapNetwork_GiftGot runs and the
				// support-purchase check follows.
				mGame.MapNetwork_GiftCheck();
				mNetworkState.Change(NetworkState.NETWORK_GIFTCHECK_WAIT);
				break;
				
				//-----------
			case NetworkState.NETWORK_GIFTCHECK_WAIT:
				if(GameMain.mMapGiftCheckDone)
				{
					mGame.MapNetwork_GiftGot();
					switch (mNetworkMode) {
					// ゲームスタート時
					case NetworkProcessMode.INIT:
						break;
					// お知らせから遷移
					case NetworkProcessMode.MAINTENANCE:
						break;
					case NetworkProcessMode.MAINTENANCE_GASHAINFO:
						break;
					case NetworkProcessMode.MAINTENANCE_REWARDINFO:
						break;
					case NetworkProcessMode.MAINTENANCE_GETALLITEM:
						break;
					case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
						break;					
					case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
						break;
					case NetworkProcessMode.INIT_MASTERTABLE:
						break;
					}
					mNetworkState.Change(NetworkState.NETWORK_SUPPORT_PURCHASE_CHECK);
				}
				break;
				//------------	
			case NetworkState.NETWORK_SUPPORT_PURCHASE_CHECK:
				this.mNetworkConnectDone[(int)Server.EventType.MAP_SUPPORT_PURCHASE_CHECK] = false; 
				this.mNetworkConnectDone[(int)Server.EventType.MAP_SUPPORT_PURCHASE_CHECK] = true;
				// Starts the support-purchase check; once it reports done the run moves on to the
				// ADV mail request.
				mGame.MapNetwork_SupportPurchaseCheck();
				mNetworkState.Change(NetworkState.NETWORK_SUPPORT_PURCHASE_CHECK_WAIT);
				break;
				// 受け取りチェック
				//-----------
			case NetworkState.NETWORK_SUPPORT_PURCHASE_CHECK_WAIT:
				if(GameMain.mMapSupportPurchaseCheckDone)
				{
					switch (mNetworkMode) {
					// ゲームスタート時
					case NetworkProcessMode.INIT:
						break;
					// お知らせから遷移
					case NetworkProcessMode.MAINTENANCE:
						break;
					case NetworkProcessMode.MAINTENANCE_GASHAINFO:
						break;
					case NetworkProcessMode.MAINTENANCE_REWARDINFO:
						break;
					case NetworkProcessMode.MAINTENANCE_GETALLITEM:
						break;
					case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
						break;					
					case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
						break;
					case NetworkProcessMode.INIT_MASTERTABLE:
						break;
					}
					mNetworkState.Change(NetworkState.NETWORK_ADV_GET_MAIL);
				}
				break;
				
				//------------
			case NetworkState.NETWORK_GEMCHECK:
				// Starts the gem-count request, polled through mGetGemCountCheckDone and
				// mGetGemCountSucceed.
				mGame.Network_GetGemCount();
				mNetworkState.Change(NetworkState.NETWORK_GEMCHECK_WAIT);
				break;
				
				//------------
			case NetworkState.NETWORK_GEMCHECK_WAIT:
				if (GameMain.mGetGemCountCheckDone)
				{
					bool succeed = GameMain.mGetGemCountSucceed;
					if (succeed == true)
					{
						// 取得が完了し、成功
						switch (mNetworkMode) {
						// INIT_MASTERTABLE skips the version check and downloads master tables
						// directly; every other mode checks the version first.
						case NetworkProcessMode.INIT_MASTERTABLE:
							mNetworkState.Change(NetworkState.NETWORK_GETMASTERTABLE);
							break;
						default:
							mNetworkState.Change(NetworkState.NETWORK_CHECKMASTERTABLE);
							break;
						}
					}
					else
					{
						// 取得が完了し、失敗
						SetStartGrayOut();
						mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_GEM_COUNT__FAILED_RETRY, this.OnConnectErrorRetry);
						// 失敗時はリトライのみ
						mNetworkState.Change(NetworkState.NETWORK_WAIT);
					}
				}
				break;
				//------------	
			case NetworkState.NETWORK_ADV_GET_MAIL:
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_MAIL] = false; 
				this.mNetworkConnectDone[(int)Server.EventType.ADV_GET_MAIL] = true;
				{
					// Uses the same mGuID scheme as the set-reward request: a fresh GUID with
					// is_retry 0, or the leftover GUID with is_retry 1. Both steps clear it on
					// success so the other starts clean.
					int is_retry = 0;
					if(mGuID == null)
					{
						mGuID = System.Guid.NewGuid().ToString();
					}
					else
					{
						is_retry = 1;
					}
					mGame.Network_AdvGetMail(mGuID, is_retry, true);
				}
				mNetworkState.Change(NetworkState.NETWORK_ADV_GET_MAIL_WAIT);
				break;
				// 受け取りチェック
				//-----------
			case NetworkState.NETWORK_ADV_GET_MAIL_WAIT:
				if(GameMain.mAdvGetMailCheckDone)
				{
					if(GameMain.mAdvGetMailSucceed)
					{
						mGuID = null;
						// After a successful mail fetch the GUID is cleared and CheckMailAttention
						// runs; the run then hands off to the gasha-info step.
						CheckMailAttention();
						switch (mNetworkMode) {
						// ゲームスタート時
						case NetworkProcessMode.INIT:
							break;
						// お知らせから遷移
						case NetworkProcessMode.MAINTENANCE:
							break;
						case NetworkProcessMode.MAINTENANCE_GASHAINFO:
							break;
						case NetworkProcessMode.MAINTENANCE_REWARDINFO:
							break;
						case NetworkProcessMode.MAINTENANCE_GETALLITEM:
							break;
						case NetworkProcessMode.MAINTENANCE_REWARDINFO_GETMAIL:
							break;					
						case NetworkProcessMode.MAINTENANCE_GETALLITEM_GETMAIL:
							break;
						case NetworkProcessMode.INIT_MASTERTABLE:
							break;
						}
						mNetworkState.Change(NetworkState.GETGASHAINFO_COROUTINE);
					}
					else
					{
						// 取得が完了し、失敗
						Server.ErrorCode code = GameMain.mAdvGetMailErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_MAIL_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;
				//-----------
			case NetworkState.NETWORK_GETEVENTPOINT:
				// With no point-event ids the run completes here without a request; otherwise the
				// ids are sent and the result is polled in NETWORK_GETEVENTPOINT_WAIT.
				short[] event_ids = mGame.GetNowPointGetEventId();
				if(event_ids == null){
					mNetworkProcessComplete = true;
					mNetworkState.Change(NetworkState.NETWORK_WAIT);
					break;
				}
				mGame.Network_AdvGetEventPoint(event_ids);

				mNetworkState.Change(NetworkState.NETWORK_GETEVENTPOINT_WAIT);
				break;
				//-----------
			case NetworkState.NETWORK_GETEVENTPOINT_WAIT:
				if(GameMain.mAdvGetEventPointCheckDone)
				{
					if(GameMain.mAdvGetEventPointSucceed)
					{
						// Successful event points lead to the PG event banner step, the last step
						// of this path.
						mNetworkState.Change(NetworkState.NETWORK_GET_PGEVENTBANNER);
					}
					else
					{
						Server.ErrorCode code = GameMain.mAdvGetEventPointErrorCode;
						if (code == Server.ErrorCode.MAINTENANCE_MODE)
						{
							// メンテナンス
							mNetworkState.Change(NetworkState.MAINTENANCE_RETURN_TITLE);
						}
						else
						{
							SetStartGrayOut();
							mGame.CreateConnectErrorDialog(ConnectCommonErrorDialog.STYLE.RETRY, (int)ConnectErrorDialog.TYPE.STR_GET_EVENT_POINT_FAILED_RETRY, this.OnConnectErrorRetry);
							// 失敗時はリトライのみ
							mNetworkState.Change(NetworkState.NETWORK_WAIT);
						}
					}
				}
				break;

				//------------
			case NetworkState.NETWORK_GET_PGEVENTBANNER:
				// The PG banner dictionary is cleared before each fetch. mGetPGEventBanner starts
				// true, meaning nothing to wait for, and is set false only when banner settings
				// exist.
				mGame.mPGEventBannerDict.Clear();

				this.mGetPGEventBanner = true;
				LinkBannerSetting[] lbsettings = mGame.GetPGEvenLoseBannerList();
				if(lbsettings != null)
				{
					//バナーのDL通知が来るまで待つ
					this.mGetPGEventBanner = false;

					LinkBannerSetting bns = new LinkBannerSetting();
					// The first setting's BaseURL is used for the merged request, and the banners
					// of all settings are appended under it.
					bns.BaseURL = lbsettings[0].BaseURL;

					for(int i = 0; i < lbsettings.Length; i++)
					{
						for(int j = 0; j < lbsettings[i].BannerList.Count; j++)
						{
							bns.BannerList.Add(lbsettings[i].BannerList[j]);
						}
					}
					LinkBannerManager.Instance.GetLinkBannerRequest(mGame.mPGEventLBRequest, bns, OnGetPGEventLinkBannerComplete, false);
				}

				mNetworkState.Change(NetworkState.NETWORK_GET_PGEVENTBANNER_WAIT);
				break;
				//-----------
			case NetworkState.NETWORK_GET_PGEVENTBANNER_WAIT:
				// The run completes once mGetPGEventBanner is true: immediately if no download was
				// started, otherwise after it is set back to true elsewhere.
				if(this.mGetPGEventBanner)
				{
					//通信完了
					mNetworkProcessComplete = true;
					mNetworkState.Change(NetworkState.NETWORK_WAIT);
				}
				break;
			case NetworkState.GETGASHAINFO_COROUTINE:
				mNetworkProcessComplete = true;
				// Gasha info is not fetched by this machine; the separate mGetGashaInfoState
				// machine is triggered and this run is marked complete.
				mGetGashaInfoState.Change(GetGashaInfoState.GASHAINFO_GET);	// アドベンチャーガシャ情報取得をトリガーする
				mNetworkState.Change(NetworkState.NETWORK_WAIT);	// 新たな通信は行わない
				break;
				//------------	
			case NetworkState.MAINTENANCE_RETURN_TITLE :
				SetStartGrayOut();
				
				// A close-only confirm dialog is created under mRoot; closing it calls
				// OnTitleReturnMessageClosed, while this machine waits in RETURN_TITLE_WAIT.
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				mConfirmDialog.Init(Localization.Get("MaintenanceMode_ReturnTitle_Title"), Localization.Get("MaintenanceMode_ReturnTitle_Desc"), 
					                ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
				mConfirmDialog.SetSortOrder(510);
				mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnTitleReturnMessageClosed));
				mNetworkState.Change(NetworkState.RETURN_TITLE_WAIT);

				// Marks on mGame that this title return was caused by maintenance.
				mGame.IsTitleReturnMaintenance = true;

				break;
				
				//------------
			case NetworkState.AUTHERROR_RETURN_TITLE:
				SetStartGrayOut();
				
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				// Same dialog setup as the maintenance return, with the transfer/certificate error
				// texts and the same title-return close handler.
				mConfirmDialog.Init(Localization.Get("Transfer_CertError_Title"), Localization.Get("Transfered_TitleBack_Desc2"), 
					                ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
				mConfirmDialog.SetSortOrder(510);
				mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnTitleReturnMessageClosed));
				mNetworkState.Change(NetworkState.RETURN_TITLE_WAIT);
				break;
				
				//------------
			case NetworkState.ADV_MAINTENANCE_RETURN_MAP:
				SetStartGrayOut();
				
				mConfirmDialog = Util.CreateGameObject("ConfirmDialog", mRoot).AddComponent<ConfirmDialog>();
				// Uses the ADV maintenance text and hands control to OnMapReturnMessageClosed on
				// close; the state still parks in RETURN_TITLE_WAIT.
				mConfirmDialog.Init(Localization.Get("MaintenanceMode_ReturnTitle_Title"), Localization.Get("AdvMeintenance_map00"), 
					                ConfirmDialog.CONFIRM_DIALOG_STYLE.CLOSE_ONLY, true, true);
				mConfirmDialog.SetSortOrder(510);
				mConfirmDialog.SetClosedCallback(new ConfirmDialog.OnDialogClosed(OnMapReturnMessageClosed));
				mNetworkState.Change(NetworkState.RETURN_TITLE_WAIT);
				break;

				//------------
			case NetworkState.RETURN_TITLE_WAIT:
				// Both return-wait states do nothing; this machine stays idle while the dialog
				// close handler takes over.
				break;
				
				//------------
			case NetworkState.RETURN_MAP_WAIT:
				break;
			}
			
			// 実際の状態遷移処理
			mNetworkState.Update();
			// Yields one frame per pass. The for(;;) loop has no exit, so the state machine runs
			// for as long as the coroutine is running.
			yield return 0;
		}
	}
}
