// Stand-in for the Tapjoy SDK: src/ only names its namespace in a using.
namespace Tapjoy
{
}
