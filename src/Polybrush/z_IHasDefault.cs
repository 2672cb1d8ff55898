/*
 * Contract for Polybrush types that can reset themselves to default values.
 */
namespace Polybrush
{
    public interface z_IHasDefault
    {
        void SetDefaultValues();
    }
}
