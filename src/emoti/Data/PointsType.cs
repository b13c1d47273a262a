/*
 * Selects which per-segment series TracePoints.analysis builds; the values start at 1.
 */
namespace emoti.Data
{
    public enum PointsType { Movement = 1, MovementAccel, MovementAccelDiff, XMovement, XMovementAccel, XMovementAccelDiff
                           , YMovement, YMovementAccel, YMovementAccelDiff,Angle,AngleAccel,AngleAccelDiff }

}
