/*
 * A score entry with points, written and read as name and points through SerializationInfo, and
 * sorted against other PointsScore entries by points.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class PointsScore : ScoreData {

	public int points;
	
	public PointsScore() {}
	public PointsScore(SerializationInfo info, StreamingContext context) {
		name = info.GetString("name");
		points = info.GetInt32("points");

	}
	
	public override int CompareTo (ScoreData other) {
		if (other is PointsScore) {
			PointsScore otherPoints = (PointsScore) other;
	       	// Negating the result puts higher points first, so 50 against 30 gives -1.
	       	return points.CompareTo(otherPoints.points) * -1;
		} else return base.CompareTo(other);
	}
	
	public override void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue("name", name);
		info.AddValue("points",points);
	}
	
}
