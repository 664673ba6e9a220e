/// <summary>
/// Reads HP, attack, recovery and defense from the inherited Params array, each at its
/// Def.EQUIP_PARAM slot.
/// </summary>
public class AdvWeaponData : DataFixedEquip
{

	public AdvWeaponData()
	{
		
	}
	
	public float GetMaxHp()
	{
		return Params[(byte)Def.EQUIP_PARAM.HP];
	}
	public float GetAtk()
	{
		return Params[(byte)Def.EQUIP_PARAM.ATK];
	}
	
	
	public float GetRecover()
	{
		return Params[(byte)Def.EQUIP_PARAM.RECOVER];
	}
	
	public float GetDef()
	{
		return Params[(byte)Def.EQUIP_PARAM.DEF];
	}

}
