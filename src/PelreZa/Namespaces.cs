// PelreZa.System and PelreZa.Patch are named only by using directives (OpelBookDomain, OperateManager);
// nothing in them is used, so they only need to exist.
namespace PelreZa.System
{
}

namespace PelreZa.Patch
{
}
