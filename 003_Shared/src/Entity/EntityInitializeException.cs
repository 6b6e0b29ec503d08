/*
 * Exception type with only a parameterless constructor, so it carries no custom message.
 */
namespace Shared.Entity;

public class EntityInitializeException : Exception
{
    public EntityInitializeException()
    {
    }
}
