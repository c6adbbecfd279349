/*
 * Sends DingTalk work notifications as action cards. A caller first gets a token from
 * GetAccessToken, which exchanges the configured app key and secret at the gettoken endpoint. It
 * then passes that token, with the agent id and recipient, to SendInformation. Both calls build
 * their endpoint from apiUrl in app settings.
 */
using System.Configuration;
using DingTalk.Api;
using DingTalk.Api.Request;
using DingTalk.Api.Response;

namespace ZENDARIX.Dingtalk.Core
{
    public class AllCore
    {
        public static string apiUrl = ConfigurationManager.AppSettings["apiUrl"];
        /// <summary>
        /// Parsed when AllCore is initialised, so a missing or non-numeric agentId setting fails
        /// any use of AllCore, including GetAccessToken's read of apiUrl.
        /// </summary>
        public static long agentId = long.Parse(ConfigurationManager.AppSettings["agentId"]);
    }

    public class DingTalks
    {
        public static OapiMessageCorpconversationAsyncsendV2Response SendInformation(long agentId, string userId, string title, string markdown, string singleTitle, string singleUrl, string accessToken)
        {
            var card = new { title, markdown, singleTitle, singleUrl };
            var request = new OapiMessageCorpconversationAsyncsendV2Request { AgentId = agentId, UseridList = userId, Msg = new { msgtype = "action_card", actionCard = card } };
            return new DefaultDingTalkClient(AllCore.apiUrl + "/topapi/message/corpconversation/asyncsend_v2").Execute<OapiMessageCorpconversationAsyncsendV2Response>(request, accessToken);
        }
    }
}

namespace ZENDARIX.Dingtalk.Core.AccessToken
{
    public class AccessToken
    {
        public static string GetAccessToken()
        {
            var request = new OapiGettokenRequest { Appkey = ConfigurationManager.AppSettings["appkey"], Appsecret = ConfigurationManager.AppSettings["appsecret"] };
            return new DefaultDingTalkClient(AllCore.apiUrl + "/gettoken").Execute<OapiGettokenResponse>(request).AccessToken;
        }
    }
}
