/// <summary>
/// Option sets for the direction of cloud flow and for the line or circular plane of motion.
/// </summary>
public enum eCloudFlowBehavior
{
    SwitchLeftRight,
    FlowTheSameWay,
}

public enum eMoveMethod
{
    LeftRight,
    UpDown,
    CircularXY_Clockwise,
    CircularXY_CounterClockwise,
    CircularXZ_Clockwise,
    CircularXZ_CounterClockwise,
    CircularYZ_Clockwise,
    CircularYZ_CounterClockwise,
}
