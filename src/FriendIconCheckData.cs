/// <summary>
/// Record for one friend row whose Facebook photo was still loading when the row was built: the
/// friend's uuid and icon id, the row's board sprite, and the loading sprite to swap out.
/// </summary>
public class FriendIconCheckData
{
	public int uuid;

	public UISprite boardImage;

	public UISprite loadingIcon;

	public int iconid;

	public FriendIconCheckData()
	{
	}
}
