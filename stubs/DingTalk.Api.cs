// Stand-in for DingTalk's .NET SDK, which no registry here serves: posts requests as snake_case JSON.
using System.Text;
using System.Text.Json;

namespace DingTalk.Api
{
    public class DefaultDingTalkClient(string url)
    {
        private static readonly JsonSerializerOptions SnakeCase = new() { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower, IncludeFields = true };

        public T Execute<T>(object request, string accessToken = null)
        {
            var content = new StringContent(JsonSerializer.Serialize(request, SnakeCase), Encoding.UTF8, "application/json");
            var answer = new HttpClient().PostAsync(url + "?access_token=" + accessToken, content).Result.Content;
            return JsonSerializer.Deserialize<T>(answer.ReadAsStream(), SnakeCase);
        }
    }
}

namespace DingTalk.Api.Request
{
    public class OapiGettokenRequest { public string Appkey, Appsecret; }

    public class OapiMessageCorpconversationAsyncsendV2Request { public long AgentId; public string UseridList; public object Msg; }
}

namespace DingTalk.Api.Response
{
    public class OapiGettokenResponse { public string AccessToken; }

    public class OapiMessageCorpconversationAsyncsendV2Response { public long Errcode; public string Errmsg; }
}
