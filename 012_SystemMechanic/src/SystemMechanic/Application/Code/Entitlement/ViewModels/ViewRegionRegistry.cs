/*
 * Defines a contract that exposes the name of a view region.
 */
namespace SystemMechanic
{
    public interface IViewRegionRegistration
    {
        string RegionName { get; }
    }
}
