
namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
}
