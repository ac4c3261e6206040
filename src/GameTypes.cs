using UnityEngine;

public enum AnchorPointType
{
	IBeam,
	IBeamOpenEnd,
	IBeamHorizontalLifeline,
	Column,
	ConcreteAnchor,
	ConcreteAnchorLifeline,
	AtGradeHorizontalLifeline,
	ElevatedHorizontalLifeline,
	SaggyLifeLine,
	RebarLoop,
	RebarOpenEnded,
	WoodenGuardrail,
	YellowMetalGuardrail,
	BeamClampOnOpenEnded,
	CrossArmStrapOnBeam
}

public enum AnchorageDevice
{
	None,
	CrossArmStrap,
	BeamClamp,
	Lanyard
}

public enum ConnectorDevice
{
	None,
	PelicanHook,
	SelfRetractingLanyard5,
	RopeLanyard6,
	WebLanyard6,
	WebLanyard6ShkAbsrb3_5,
	TwoWebLaynards12
}

public enum HarnessFailurePoint
{
	LeftLegUnbuckled,
	RightLegUnbuckled,
	LeftLegLoose,
	RightLegLoose,
	ChestStrapLoose,
	ChestStrapHigh
}

public enum GameMode
{
	Basic,
	Expert,
	Heroic
}

/// <summary>
/// GetFailureState sorts by this value and reports the first, so the order is the ranking.
/// </summary>
public enum FailureReason
{
	None,
	LanyardTooLong,
	WithinSafetyBuffer,
	WeakAnchorPoint,
	ImproperAnchor,
	DamagedLifeline,
	DamagedLanyard,
	TwoLanyardsTogether,
	RopeLanyard,
	DamagedHarness,
	UnbuckledThighStraps,
	LooseChestStrap,
	LooseThighStraps,
	ChestStrapTooHigh
}

public enum BuildingType
{
}

/// <summary>
/// GameStateData.bridgeType is an int, so the bridge kinds are int constants.
/// </summary>
public static class BridgeType
{
	public const int ConcreteSlab = 0;
	public const int ConcreteCurby = 1;
	public const int ConcreteRebar = 2;
	public const int SteelStandard = 3;
	public const int SteelCrossArms = 4;
	public const int Piers = 5;
}

public delegate void ClickDelegate(GameObject target);
