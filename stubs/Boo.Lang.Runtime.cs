// Stand-in for Boo.Lang.Runtime, which no registry serves: the scripts import it and call
// nothing of it, so the namespace is empty.
namespace Boo.Lang.Runtime
{
}
