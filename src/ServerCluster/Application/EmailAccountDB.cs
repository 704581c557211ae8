/*
 * Fronts two injected services for remote callers. Address lookup goes to the email-account
 * service, while IMAP folder listing and the outgoing and incoming connection tests go to the
 * mail-server utilities. No database Access is opened here, and each method returns the service's
 * result unchanged.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Mail;

namespace PELDEBEX.ServerCluster.Application;

public class EmailAccountDB : MarshalByRefObject, IEmailAccountDB
{
	private readonly IMailServerUtils _mailServerUtils;

	private readonly IEmailAccountService _emailAccountService;

	public EmailAccountDB(IEmailAccountService emailAccountService, IMailServerUtils mailServerUtils)
	{
		_emailAccountService = emailAccountService;
		_mailServerUtils = mailServerUtils;
	}

	public EmailAccount FindByEmailAddress(string emailAddress)
	{
		return _emailAccountService.FindByEmailAddress(emailAddress);
	}

	public IList<ImapMailFolder> LoadAllImapMailFolders(EmailAccount emailAccount)
	{
		return _mailServerUtils.LoadAllImapFolders(emailAccount);
	}

	public TestResult TestOutgoing(EmailAccount emailAccount)
	{
		return _mailServerUtils.TestSend(emailAccount);
	}

	/// <summary>
	/// The incoming test runs against one chosen IMAP folder of the account rather than the whole
	/// mailbox.
	/// </summary>
	public TestResult TestIncoming(EmailAccount emailAccount, ImapFolder imapFolder)
	{
		return _mailServerUtils.TestReceive(emailAccount, imapFolder);
	}

	public override object InitializeLifetimeService()
	{
		return null;
	}
}
