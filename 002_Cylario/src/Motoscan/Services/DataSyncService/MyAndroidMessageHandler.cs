/*
 * Android HTTP handler that sets the request content's Content-Type to application/octet-stream
 * for any request whose URI path contains "files/download", then sends every request through the
 * base handler.
 */
using Xamarin.Android.Net;

namespace Motoscan.Services.DataSyncService;

public class MyAndroidMessageHandler : AndroidMessageHandler
{
    protected override Task<System.Net.Http.HttpResponseMessage> SendAsync(
        System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if(request.RequestUri.AbsolutePath.Contains("files/download"))
            request.Content.Headers.ContentType =
                new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        return base.SendAsync(request, cancellationToken);
    }
}
