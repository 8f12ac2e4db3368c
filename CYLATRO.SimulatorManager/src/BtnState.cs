/*
 * Lists four button display states: inactive, normal, mouse-over and pushed.
 */
namespace CYLATRO.SimulatorManager
{
	public enum BtnState : int
	{
		Inactive = 0,
		Normal = 1,
		MouseOver = 2,
		Pushed = 3,
	}
}
