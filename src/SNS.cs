//---------------------------------------------------------------------------
/**
 *	@file	SNS.cs
 *	@brief	SNS の種類(SocialManager の添字、BIJSNS.Kind)
 */
//---------------------------------------------------------------------------
public enum SNS
{
	/// <summary>
	/// None comes first, so it has the value 0 and is what an unassigned SNS field holds.
	/// </summary>
	None,
	Facebook,
	GameCenter,
	GooglePlus,
	LINE,
	Twitter,
	Instagram,
	Mail,
	SMS,
	GooglePlayGameServices,
}
