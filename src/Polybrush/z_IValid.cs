/*
 * Contract for Polybrush types that can report whether they are valid.
 */
namespace Polybrush
{
    public interface z_IValid
    {
		bool IsValid { get; }
    }
}
