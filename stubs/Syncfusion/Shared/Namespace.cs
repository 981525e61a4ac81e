// Stands in for Syncfusion's Shared namespace, which callers import but take no type from.
namespace Syncfusion.Shared
{
}
