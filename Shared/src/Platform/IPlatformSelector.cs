/*
 * Select takes an Android value and an iOS value of the same type T and returns a T, so shared
 * code can pick a value per platform without a branch of its own.
 */
namespace Shared.Source.Platform
{
    public interface IPlatformSelector
    {
        T Select<T>(T android, T ios);
    }
}
