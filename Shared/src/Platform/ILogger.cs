/*
 * A logging contract in which each entry takes a tag and a message, at either Error or Debug
 * level.
 */
namespace Shared.Source.Platform
{
    public interface ILogger
    {
        void Error(string tag, string message);
        void Debug(string tag, string message);
    }
}
