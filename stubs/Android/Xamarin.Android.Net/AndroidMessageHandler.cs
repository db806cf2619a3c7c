// Stand-in for Xamarin.Android.Net.AndroidMessageHandler: the platform HTTP handler, here .NET's own.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidMessageHandler : HttpClientHandler { }
}
