using System;
using System.Net.Http.Headers;
using System.Text;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.WordPress
{
    /// <summary>Checks a WordPress account against the site's REST API.</summary>
    public class WordPressConfigService : IWordPressConfigService
    {
        /// <summary>Signs in to the site with the account's user and application password and reads who that is.</summary>
        public VerifyResult Verify(WordPressAccount wordPressAccount)
        {
            var credential = Convert.ToBase64String(Encoding.UTF8.GetBytes(wordPressAccount.UserName + ":" + wordPressAccount.Password));
            var result = TestResult.Run(async () =>
            {
                var user = await WebApi.Get(wordPressAccount.SiteUrl.TrimEnd('/') + "/wp-json/wp/v2/users/me?context=edit",
                    new AuthenticationHeaderValue("Basic", credential));
                return "Signed in as " + user["name"] + ".";
            }).Result;
            return new VerifyResult { IsValid = result.IsSuccess, Message = result.Message };
        }
    }
}
