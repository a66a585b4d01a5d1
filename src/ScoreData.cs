using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Base of every score; XmlInclude lets LocalScoreHandler write and read its subclasses.
/// </summary>
[Serializable]
[XmlInclude(typeof(PointsScore))]
public class ScoreData : IComparable<ScoreData>, ISerializable
{
	public string name;

	public ScoreData() {}

	/// <summary>
	/// Sort order used by List.Sort; the base treats all scores as equal.
	/// </summary>
	public virtual int CompareTo(ScoreData other)
	{
		return 0;
	}

	public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("name", name);
	}
}
