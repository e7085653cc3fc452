// Stand-in for the vendor's HPTools.Logging library: StringLookup and Shortcut (IXVEVO.CommonTools.CSI)
// import its namespace but use none of its members, so this placeholder only gives the namespace a type.
namespace HPTools.Logging
{
    public static class Logger
    {
    }
}
