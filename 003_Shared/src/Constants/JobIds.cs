/*
 * Job id strings, each made of the "job:" prefix and a lower-case job name. Only the first two
 * constant names end in Id, but every value follows the same pattern. Because these are const
 * values, other assemblies see a changed value only after they are rebuilt.
 */
namespace Shared.Constants;

public static class JobIds
{
    public const string UnemployedId = "job:unemployed";
    public const string CarrierId = "job:carrier";
    public const string Leatherworker = "job:leatherworker";
    public const string Carpenter = "job:carpenter";
    public const string Baker = "job:baker";
    public const string Farmer = "job:farmer";
    public const string Blacksmith = "job:blacksmith";
    public const string Merchant = "job:merchant";
    public const string Philosopher = "job:philosopher";
    public const string Sculptor = "job:sculptor";
    public const string Priest = "job:priest";
}
