//------------------------------------------------------------------------------
/**
	@file	MaintenanceProfile.cs
	@brief	メンテナンス情報(GameMain.Network_GetMaintenanceProfile の答え)
*/
//------------------------------------------------------------------------------
public class MaintenanceProfile
{
	// メンテナンス中か
	public bool IsMaintenanceMode { get; set; }
	// サービスを終えたか
	public bool IsServiceFinished { get; set; }
}
