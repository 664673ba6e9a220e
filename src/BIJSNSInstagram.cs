//---------------------------------------------------------------------------
/**
 *	@file	BIJSNSInstagram.cs
 *	@brief	Instagram(画像を端末のアプリに渡す)。この端末にアプリが無いので失敗を返す。
 */
//---------------------------------------------------------------------------
public class BIJSNSInstagram : BIJSNS
{
	public BIJSNSInstagram()
	{
	}

	public override SNS Kind
	{
		get { return SNS.Instagram; }
	}

	public override bool IsEnabled()
	{
		// Always reports the service as usable, so IsOpEnabled depends only on the operation type.
		return true;
	}

	public override bool IsOpEnabled(int type)
	{
		// Image upload is the only operation reported as available; every other type returns
		// false.
		return IsEnabled() && (type == (int)OP_TYPE.UPLOADIMAGE);
	}
}
