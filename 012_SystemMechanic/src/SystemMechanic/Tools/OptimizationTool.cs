/*
 * Lists two optimization tool kinds, DiskDefrag and ProgramAccelerator, which default to the
 * values 0 and 1.
 */
namespace SystemMechanic.Tools
{
	internal enum OptimizationTool
	{
		DiskDefrag,
		ProgramAccelerator
	}
}
