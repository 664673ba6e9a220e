/*
 * Records a master table's name with an old and a new revision number, and writes or reads them in
 * one fixed order: the name string, then the old revision, then the new one.
 */
using UnityEngine;

public class AdvMasterTableRevisionData
{
		//識別名
		public string		mTableName;
		
		//古いリビジョン番号
		public int			mOldRevision;
		
		//新しいリビジョン番号
		public int			mNewRevision;
	
	public AdvMasterTableRevisionData()
	{
		mTableName			= string.Empty;
		mOldRevision		= 0;
		mNewRevision		= 0;
	}
	
	public void SerializeToBinary(JALTAROBinaryWriter aWriter)
	{
		aWriter.WriteUTF(mTableName,false);
		aWriter.WriteInt(mOldRevision);
		aWriter.WriteInt(mNewRevision);
	}
	public void DeserializeFromBinary(JALTAROBinaryReader aReader)
	{
		mTableName		= aReader.ReadUTF(false);	
		mOldRevision	= aReader.ReadInt();
		mNewRevision	= aReader.ReadInt();
	}
}
