using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

/// <summary>
/// Holds both ends of a node chain; either may be null when empty.
/// </summary>
sealed class NodePair4
{
    internal Node Head;
    internal Node Tail;
}
