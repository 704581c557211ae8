/*
 * Generic remotable base for the data services. Each public call opens its own access named
 * PELDEBEXAppService, hands the work to StandardOps<T> and disposes the access afterwards. Insert,
 * Update and Delete wrap the call in a transaction, commit, and only then run an overridable
 * OnInsert, OnUpdate or OnDelete hook; on any exception they roll back, log and throw
 * TransactionException. The overloads that take an Access leave both the transaction and the hooks
 * to the caller. Subclasses use SendMessage and NotifyUser to queue client events and emails, and
 * those two log delivery failures instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Email.Capture;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.Library.ChannelLibrary;
using log4net;
using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Application
{
  public abstract class BaseDB<T> : MarshalByRefObject, IBaseDB<T>
    where T : class, IObjectBase
  {
    #region Logger
    /// <summary>
    /// Static, so one logger serves every instance of each closed BaseDB&lt;T&gt;; subclasses reach
    /// it through the Logger property.
    /// </summary>
    private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    protected static ILog Logger
    {
      get { return m_logger;}
    }
    #endregion

    #region Event handling
    /// <summary>
    /// Starts as an empty anonymous delegate that no caller can reference, so remove can never take
    /// it out, and the field is never null and can be invoked without a null check.
    /// </summary>
    private ProgressEventDlg m_OnProgress = delegate { };

    /// <summary>
    /// Defines the event to show the progress of creating/Updating attachment and 
    /// calling the clent event to frequent update the progress
    /// </summary>
    public event ProgressEventDlg OnProgress
    {
      add
      {
        bool bLoop = true;
        while (bLoop)
        {
          // This is a lock-free add. The loop builds a combined delegate and publishes it only if
          // m_OnProgress still holds the value read here. If another thread swapped the field in
          // between, CompareExchange returns that other value, the comparison fails and the loop
          // retries with the fresh value, so no concurrent subscription is lost.
          ProgressEventDlg oldValue = m_OnProgress;
          ProgressEventDlg newValue = (ProgressEventDlg)Delegate.Combine(oldValue, value);
          bLoop = oldValue != Interlocked.CompareExchange(ref m_OnProgress, newValue, oldValue);
        }
      }

      remove
      {
        bool bLoop = true;
        while (bLoop)
        {
          // Uses the same compare-and-swap retry as add, with Delegate.Remove. Removing a handler
          // that was never subscribed returns the list unchanged, and the first exchange succeeds.
          ProgressEventDlg oldValue = m_OnProgress;
          ProgressEventDlg newValue = (ProgressEventDlg)Delegate.Remove(oldValue, value);
          bLoop = oldValue != Interlocked.CompareExchange(ref m_OnProgress, newValue, oldValue);
        }
      }
    }
    #endregion // Event handling

    #region single item methods
    /// <summary>
    /// Returning null gives the remoted object an infinite lease, so remoting does not disconnect
    /// it after a period of inactivity.
    /// </summary>
    public override Object InitializeLifetimeService()
    {
      return null;
    }

    /// <summary>
    /// A read uses a short-lived access and opens no transaction.
    /// </summary>
    public virtual T Read(Guid id)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        return StandardOps<T>.Read(access, id);
      }
    }

    #region list methods
    /// <summary>
    /// The list overloads differ only in the filter they pass to StandardOps&lt;T&gt;: all rows,
    /// rows of one user, or rows of one user from a timestamp on. The ReadAllActive variants apply
    /// the same filters to active rows only.
    /// </summary>
    public virtual IList<T> ReadAll()
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAll(access);
        return items; 
      }
    } 

    public virtual IList<T> ReadAll(Guid userId)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAll(access, userId);
        return items;
      }
    } 

    public virtual IList<T> ReadAll(Guid userId, DateTime fromTimestamp)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAll(access, userId, fromTimestamp);
        return items;
      }
    }     

    public virtual IList<T> ReadAllActive()
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAllActive(access);
        return items;
      }
    }        

    public virtual IList<T> ReadAllActive(Guid userId)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAllActive(access, userId);
        return items;
      }
    }

    public virtual IList<T> ReadAllActive(Guid userId, DateTime fromTimestamp)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        var items = StandardOps<T>.ReadAllActive(access, userId, fromTimestamp);
        return items;
      }
    }
    #endregion // list methods


    public Guid Insert(T item)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        try
        {
          // Any exception inside the try, including one thrown by the OnInsert hook after the
          // commit, goes to RollbackAndLogException. That method throws, so a failure reaches the
          // caller as TransactionException.
          access.BeginTransaction();
          var itemId = StandardOps<T>.Insert(access, item);
          access.CommitTransaction();
          OnInsert(item);

          return itemId;
        }
        catch (Exception ex)
        {
          RollbackAndLogException(access, ex);
          return Guid.Empty;
        }
      }
    }

    /// <summary>
    /// This overload opens no transaction and runs no OnInsert hook. The caller owns the access and
    /// decides when to commit, so several writes can share one transaction.
    /// </summary>
    public Guid Insert(Access access, T item)
    {
      var itemId = StandardOps<T>.Insert(access, item);
      
      return itemId;
    }

    /// <summary>
    /// Empty by default. It runs only after CommitTransaction has returned, so an override acts on
    /// data that is already committed.
    /// </summary>
    protected virtual void OnInsert(T item)
    {

    }

    public void Update(T item)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        try
        {
          // Follows the same order as Insert: begin, write, commit, then the hook, with every
          // failure routed through RollbackAndLogException.
          access.BeginTransaction();
          StandardOps<T>.Update(access, item);
          access.CommitTransaction();
          OnUpdate(item);
        }
        catch (Exception ex)
        {
          RollbackAndLogException(access, ex);
        }
      }
    }

    public void Update(Access access, T item)
    {
      StandardOps<T>.Update(access, item);
    }

    protected virtual void OnUpdate(T item)
    {
    }

    /// <summary>
    /// Unlike Insert and Update, Delete is virtual, so subclasses can replace the whole
    /// transactional sequence and not only the OnDelete hook.
    /// </summary>
    public virtual void Delete(T item)
    {
      using (var access = Access.NewAccess("PELDEBEXAppService"))
      {
        try
        {
          access.BeginTransaction();
          StandardOps<T>.Delete(access, item);
          access.CommitTransaction();
          OnDelete(item);
        }
        catch (Exception ex)
        {
          RollbackAndLogException(access, ex);
        }
      }
    }

    protected virtual void OnDelete(T item)
    {
    }

    /// <summary>
    /// Frame 1 of a new StackTrace is the direct caller, such as Update, so the logged message
    /// names the operation that failed. It does so correctly only when called straight from that
    /// method. The rollback runs first. The user id is then resolved from the current session
    /// through the same access, and the message combines that user, the operation and
    /// typeof(T).Name. The method always ends by throwing TransactionException with ex as the inner
    /// exception.
    /// </summary>
    protected void RollbackAndLogException(Access access, Exception ex)
    {
      var stackTrace = new StackTrace();
      var callerName = stackTrace.GetFrame(1).GetMethod().Name;
      access.RollbackTransaction();
      var userId = CheckRights.GetUserIdFromSessionId(access, SessionContext.getSessionContext().SessionId);
      var errorMessage = CheckRights.GetTransactionExceptionMessage(userId, callerName, typeof(T).Name);

      m_logger.Error(errorMessage);
      throw new TransactionException(errorMessage, ex);
    }

    #endregion // single item methods


    protected void SendMessage<TCommand>(MessageType messageType, TCommand command, T item, Guid senderUserId, IList<Guid> recipientUserIDs)
    {
            try
            {

            // Packs item, command and sender into a ClientRecord, addresses it to the recipient
            // user ids and queues it for the message server; the formatted string is only a label
            // built from message type and command.
            var record = new ClientRecord<T,TCommand>(item, command, senderUserId);

            var message = new MessageEventArgs(messageType, record)
            {
                ToUserIds = recipientUserIDs.ToArray()
            };
            string msg = string.Format("{0} Event: [{1}]", messageType.ToString(), command);
            ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, msg, message);
            
            m_logger.DebugFormat("Send {0} {1} message", messageType.ToString(), command);
        }
        catch (Exception ex)
        {
            // Log the exception and carry on - don't abandon entire server because we couldn't send the event message.
            m_logger.Error(string.Format("Send {0} Event: [{1}] error: ", messageType, command), ex);
        }
    }

    /// <summary>
    /// Emails the user at their own default account, with From and To set to the same address,
    /// through the email gateway queue. A user without a default account returns silently. Any
    /// exception, such as a failed account lookup, is logged and not rethrown.
    /// </summary>
    protected void NotifyUser(string subject, string body, Guid userId)
    {
        try
        {
            // get the user account
            AccountDB db = new AccountDB();
            UserAccount accounts = db.Get(userId);
            // get the default account and prepare the message
            Account account = accounts.FirstOrDefault(a => a.IsDefault);
            if (account == null)
                return;

            MailMsgShort emailMessage = new MailMsgShort()
            {
                Subject = subject,
                Body = body,
                From = account.EmailAddress,
                To = account.EmailAddress,
                EmailBodyType = EmailBodyType.Text
            };
            MessageEventArgs message = new MessageEventArgs(emailMessage);

            // Send the message
            ProcessMessage.SendMessage(Constants.ToEmailGatewayServerMsmqName,
                                       "Sending email via email gateway server",
                                       message);
        }
        catch (Exception ex)
        {
            // log the error, don't carry on.
            m_logger.Error(string.Format("Failed to send  email notifiaction"),
                           ex);
        }
    }
  }
}
