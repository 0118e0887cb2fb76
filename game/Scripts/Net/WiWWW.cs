using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Text;

/// <summary>
/// One HTTP request of the login: posts JSON; the reply or the error goes to its callback on the main thread.
/// </summary>
public class WiWWW
{
    private static readonly HttpClient m_aHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

    /// <summary>(error, url)</summary>
    public Action<string, string> OnRequestErrorCallBack;
    /// <summary>(url, body)</summary>
    public Action<string, string> OnRequestPostFinishCallback;

    public async void RequestPostJson(string url, string strJson)
    {
        Action aDone;
        try
        {
            using HttpResponseMessage aRes = await m_aHttp.PostAsync(url, new StringContent(strJson, Encoding.UTF8, "application/json")).ConfigureAwait(false);
            string strBody = await aRes.Content.ReadAsStringAsync().ConfigureAwait(false);
            string strError = "HTTP " + (int)aRes.StatusCode + " " + aRes.ReasonPhrase;
            if (aRes.IsSuccessStatusCode)
                aDone = () => OnRequestPostFinishCallback?.Invoke(url, strBody);
            else
                aDone = () => OnRequestErrorCallBack?.Invoke(strError, url);
        }
        catch (Exception e)
        {
            aDone = () => OnRequestErrorCallBack?.Invoke(e.Message, url);
        }
        WiWWWManager.Enqueue(aDone);
    }
}

/// <summary>
/// Makes the requests and runs their finished callbacks on the thread that calls Tick (Main, each frame).
/// </summary>
public static class WiWWWManager
{
    private static readonly ConcurrentQueue<Action> m_aDone = new ConcurrentQueue<Action>();

    public static WiWWW GetWWW()
    {
        return new WiWWW();
    }

    internal static void Enqueue(Action aDone)
    {
        m_aDone.Enqueue(aDone);
    }

    public static void Tick()
    {
        while (m_aDone.TryDequeue(out Action aDone))
            aDone();
    }
}
