using Shared.Repository;

namespace Shared.Data.Auras;

public partial class SharedDataSetup
{
}
