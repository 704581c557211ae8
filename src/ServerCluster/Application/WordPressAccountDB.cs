/*
 * Lets remote callers fetch the stored WordPress account and check an account through the injected
 * WordPress config service.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Sync.WordPress;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 客户端wordpress账户操作类
    /// </summary>
	public class WordPressAccountDB : MarshalByRefObject, IWordPressAccountDB
	{
	    private readonly IWordPressConfigService _wordPressConfigService;
	    private readonly IAccountService _accountService;

        public WordPressAccountDB(IWordPressConfigService wordPressConfigService, IAccountService accountService)
        {
            _wordPressConfigService = wordPressConfigService;
            _accountService = accountService;
        }

        public WordPressAccount Get()
        {
            // Takes only the first account that LoadAll<WordPressAccount>(false) returns, so any
            // others are ignored. With none stored, FirstOrDefault gives the default value.
            return _accountService.LoadAll<WordPressAccount>(false).FirstOrDefault();
        }

        public VerifyResult Verify(WordPressAccount wordPressAccount)
        {
            // The check is done entirely by the config service; its result is returned unchanged.
            return _wordPressConfigService.Verify(wordPressAccount);
        }

        /// <summary>
        /// A null lease means this object does not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
	}
}
