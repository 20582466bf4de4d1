// Stand-in: Open.Nat, NATTraversal, MethodicalMediationServer and XInputDotNetPure (outside libraries)
// appear in src/ only in `using` lines; an empty namespace each lets those lines compile.
namespace Open.Nat { }
namespace NATTraversal { }
namespace MethodicalMediationServer { }
namespace XInputDotNetPure { }
