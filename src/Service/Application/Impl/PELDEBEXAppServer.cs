/*
 * Boots and shuts down the application server process. Start takes the Spring.NET context from
 * ContextRegistry and creates a ProcessMessage bound to the e-mail gateway queue. It then
 * registers the remoting channel and publishes a long list of .NET Remoting endpoints, most of
 * them built from services looked up in that context. After that it starts reminder managers, an
 * availability broadcast and cleanup helpers. Publishing must come before the reminders, because
 * publishing stores the account, task and opportunity services in fields that StartTaskReminder
 * reads. Stop winds the background work down through those fields and through singleton accessors.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Reflection;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application.BandwidthTest;
using PELDEBEX.ServerCluster.Application.Catalog;
using PELDEBEX.ServerCluster.Application.ItemsImpl;
using PELDEBEX.ServerCluster.BinaryFile;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Channel.Encrypted;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Login;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;
using Spring.Context;
using Spring.Context.Support;
using PELDEBEX.ServerCluster.Sync.Google;
using PELDEBEX.ServerCluster.Sync.Integration;
using PELDEBEX.ServerCluster.Sync.Microsoft365;
using PELDEBEX.ServerCluster.Sync.Offline;
using PELDEBEX.ServerCluster.Sync.QuickBooks;
using PELDEBEX.ServerCluster.Sync.WordPress;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.License;
using Spring.Objects.Factory;

namespace PELDEBEX.ServerCluster.Application {
  /// <summary>
  /// Derives from MarshalByRefObject, so callers in other application domains or processes reach
  /// this server through a proxy instead of a serialized copy.
  /// </summary>
  public class PELDEBEXAppServer : MarshalByRefObject, IServerControl {
    /// <summary>
    /// In a static field initializer GetCurrentMethod returns the type initializer, so
    /// DeclaringType is this class and the logger category follows it. The null-conditional
    /// operator only matters if GetCurrentMethod yields null.
    /// </summary>
    private static readonly ILogger logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    /// Public, writable and static. The constructor sets it, so it holds the most recently
    /// constructed server and stays null until one is built. Nothing here synchronizes access to
    /// it.
    /// </summary>
    public static PELDEBEXAppServer Instance;

    private readonly IMessageQueueFactory msgQueueFactory;
    private readonly IChannelSettings channelSettings;
    private readonly IFileTransferServer fileTransferServer;
    /// <summary>
    /// Wraps the same fileTransferServer and is published under the FileServerProxy URI in
    /// RemoteServerObjects. The raw injected server goes separately into DocumentDB.
    /// </summary>
    private readonly FileServerProxy fileServerProxy;
    /// <summary>
    /// Used only to build the second proxy, published as EmailGatewayFileServerProxy.
    /// </summary>
    private readonly IFileTransferServer emailGatewayFileTransferServer;
    /// <summary>
    /// Passed to the ProcessMessage that Start creates for the e-mail gateway queue.
    /// </summary>
    private readonly IEmailSending emailSending;

    /// <summary>
    /// Null until Start assigns it. Every lookup in the Remote* methods goes through this field, so
    /// those methods cannot run before Start has fetched the context.
    /// </summary>
    private IApplicationContext applicationContext;
    /// <summary>
    /// accountService, taskService and opportunityService are assigned while RemoteBaseObjects
    /// publishes endpoints, and StartTaskReminder reads them afterwards. Called before publishing,
    /// the reminder managers would receive nulls.
    /// </summary>
    private IAccountService accountService;
    private ITaskService taskService;
    /// <summary>
    /// Created by StartTaskReminder and kept so that StopTaskReminder stops that same instance.
    /// </summary>
    private TaskReminderManager taskReminderManager;
    private IOpportunityService opportunityService;
    private ISavedSearchService savedSearchService;
    private ISMSMainService smsMainService;
    /// <summary>
    /// Same arrangement as taskReminderManager: StartTaskReminder creates it, StopTaskReminder
    /// stops it.
    /// </summary>
    private OpportunityReminderManager opportunityReminderManager;
    /// <summary>
    /// Assigned only by ServicesBroadcast. StopServicesBroadcast depends on Start having reached
    /// that step.
    /// </summary>
    private AvailableBroadcast availableBroadcast;

    /// <summary>
    /// Only stores the dependencies and builds the main file proxy. No context lookup, channel
    /// registration or publishing happens until Start.
    /// </summary>
    public PELDEBEXAppServer(IMessageQueueFactory messageQueueFactory, IChannelSettings channelSettings,
      IFileTransferServer fileTransferServer, IFileTransferServer emailGatewayFileTransferServer,
      IEmailSending emailSending) {
      msgQueueFactory = messageQueueFactory;
      this.channelSettings = channelSettings;
      this.fileTransferServer = fileTransferServer;
      // The proxy is built once here, so the FileServerProxy endpoint later serves this exact
      // object.
      fileServerProxy = new FileServerProxy(this.fileTransferServer);
      this.emailGatewayFileTransferServer = emailGatewayFileTransferServer;
      this.emailSending = emailSending;

      // Last step of construction. A later construction replaces the reference held by Instance.
      Instance = this;
    }

    /// <summary>
    /// The order of steps matters. The context must be fetched before any Remote* method uses it,
    /// and PublishRemoteObjects must precede StartTaskReminder. Any exception, including a failed
    /// context lookup or a duplicate URI, is logged and rethrown as an ApplicationException with
    /// the original message and the original exception as inner. Steps that already ran are not
    /// rolled back.
    /// </summary>
    public void Start() {
      try {
        logger.LogInformation("Starting the application server.");
        // Every later GetObject call in the publishing methods uses this context instance.
        // ServicesBroadcast fetches it again on its own.
        applicationContext = ContextRegistry.GetContext();
        // The ProcessMessage is constructed and not stored. Its arguments are the queue factory,
        // the e-mail gateway queue name, a log name, the EmailGatewayServer type and the e-mail
        // sender, plus two null arguments passed as given.
        new ProcessMessage(msgQueueFactory, PELDEBEX.Utils.Common.Constants.ToEmailGatewayServerMsmqName, ServerLogName.PolicyLog, ServerType.EmailGatewayServer, null, emailSending, null);
        logger.LogInformation("E-mail gateway queue started.");
        // StartChannelCS logs and rethrows, so a failed registration reaches the catch below and
        // is wrapped a second time.
        StartChannelCS();
        logger.LogInformation("Remoting channel registered.");
        // Besides publishing endpoints, this fills accountService, taskService,
        // opportunityService, savedSearchService and smsMainService.
        PublishRemoteObjects();
        // Relies on the three service fields set during publishing.
        StartTaskReminder();
        ServicesBroadcast();
        // Only the accessor is called here, and its return value is discarded. Stop calls the same
        // accessor again to reach the object and stop it.
        CleanUp.InstanceOf();
        // Starts a temporary-file cleanup helper that this class keeps no reference to.
        AutoCleanTemp();
        logger.LogInformation("Application server started.");
      } catch (Exception ex) {
        logger.LogError(ex, "The application server could not start.");
        throw new ApplicationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Never throws: any exception is logged and swallowed, so the steps after the first failure
    /// are skipped. CleanUp stops first, then the reminder managers, then the broadcast. Channels
    /// and endpoints registered by Start are left registered.
    /// </summary>
    public void Stop() {
      try {
        // Calls the accessor again to reach the object that Start obtained.
        CleanUp.InstanceOf().Stop();
        // If Start failed before StartTaskReminder, the manager fields are null here and the
        // resulting exception ends Stop through the catch below.
        StopTaskReminder();
        StopServicesBroadcast();
        logger.LogInformation("Application server stopped.");
      } catch (Exception ex) {
        logger.LogError(ex, "Error while stopping the application server.");
      }
    }

    /// <summary>
    /// Returning null from InitializeLifetimeService gives this object an unlimited remoting lease,
    /// so the lease manager never disconnects it while the process runs.
    /// </summary>
    public override object InitializeLifetimeService() {
      return null;
    }

    private void StartChannelCS() {
      try {
        // The same channel settings object is later passed to AppLoginService in
        // RemoteServerObjects.
        AppSrvChannel.RegisterApplicationServerChannel(channelSettings);
      } catch (Exception ex) {
        logger.LogError(ex, "The application server channel could not be registered.");
        // A bare throw keeps the original stack trace for the wrapping that Start's catch adds.
        throw;
      }
    }

    /// <summary>
    /// Publishes the base endpoints first, then the messaging, login and file objects with their
    /// event monitors, then the encrypted channels and offline sync objects. The base group runs
    /// first because it assigns the service fields.
    /// </summary>
    private void PublishRemoteObjects() {
      RemoteBaseObjects();
      RemoteServerObjects();
      RemoteDBObjects();
    }

    /// <summary>
    /// Uses two publishing styles. RemotingServices.Marshal exposes one instance built here with
    /// context services under a fixed URI, and advertises the given type to clients.
    /// RegisterWellKnownServiceType in Singleton mode leaves construction to the remoting runtime,
    /// which creates one instance on first call and serves every client with it, so those types get
    /// no services from here. Marshal throws when a URI is already in use, which aborts Start.
    /// </summary>
    private void RemoteBaseObjects() {
      var clientLicenseService = applicationContext.GetObject<IUserLicenseService>();
      var licenseProxy = applicationContext.GetObject<ILicenseProxy>();

      // Advertised under its concrete class, while most Marshal calls in this method advertise an
      // interface.
      RemotingServices.Marshal(new ClientLicenseManager(clientLicenseService, licenseProxy), "ClientLicenseManager",
        typeof(ClientLicenseManager));

      // The runtime builds these singletons itself, so each needs a public parameterless
      // constructor.
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(DocumentTemplateDB), "DocumentTemplateDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(MSWordTemplateDB), "MSWordTemplateDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(MSWordFieldDB), "MSWordFieldDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(VersionDB), "VersionDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(EmailAddressDB), "EmailAddressDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(FolderDB), "FolderDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(IMAccountDB), "IMAccountDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PhoneNumberDB), "PhoneNumberDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PostAddressDB), "PostAddressDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserDB), "UserDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ScanDB), "ScanDB",
        WellKnownObjectMode.Singleton);

      // The named lookup selects the context definition called ProjectTypeService. Calls without a
      // name, like the ones above, resolve by type alone.
      RemotingServices.Marshal(
        new ProjectTypeDB(applicationContext.GetObject<IProjectTypeService>("ProjectTypeService")),
        "ProjectTypeDB",
        typeof(IProjectTypeDB));
      RemotingServices.Marshal(new ProjectPropertyDB(applicationContext.GetObject<IProjectPropertyService>()),
        "ProjectPropertyDB", typeof(IProjectPropertyDB));
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserExtensionDB), "UserExtensionDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ItemNewDB), "ItemNewDB",
        WellKnownObjectMode.Singleton);


      RemotingServices.Marshal(new EmailDB(applicationContext.GetObject<IEmailSyncHeaderService>()),
        "EmailDB",
        typeof(IEmailDB));

      var phoneService = applicationContext.GetObject<IPhoneService>("PhoneService");
      var phoneRelationService = applicationContext.GetObject<IPhoneRelationService>();
      RemotingServices.Marshal(new PhoneDB(phoneService, phoneRelationService),"PhoneDB", typeof(IPhoneDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ClientConfigDB), "ClientConfigDB",
        WellKnownObjectMode.Singleton);

      var calendarService = applicationContext.GetObject<ICalendarService>();
      var calendarSyncHeaderService = applicationContext.GetObject<ICalendarSyncHeaderService>();
      RemotingServices.Marshal(new CalendarDB(calendarService, calendarSyncHeaderService), "CalendarDB",
        typeof(ICalendarDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(RecurrenceDB), "RecurrenceDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(CommentDB), "CommentDB",
        WellKnownObjectMode.Singleton);

      // This single cache reference goes to many endpoints below: document categories, gatherings,
      // rosters, invoices, contacts, companies and every report DB. They all share one cache
      // object.
      var asyncRequestCache = applicationContext.GetObject<IAsyncRequestCache>();
      RemotingServices.Marshal(new DocumentCategoryDB(asyncRequestCache), "DocumentCategoryDB",
        typeof(IDocumentCategoryDB));
      // EmailAccountTemplateDB is published twice. Here it is a runtime-created singleton under
      // EmailAccountTemplateDB. Later it is an instance with an injected template service under
      // EmailAccountTemplateServiceDB. Clients reach different objects depending on which URI they
      // use.
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(EmailAccountTemplateDB),
        "EmailAccountTemplateDB", WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ReportingDB), "ReportingDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(AutoUpdateDB), "AutoUpdateDB",
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(BulkEmailDB), "BulkEmailDB",
        WellKnownObjectMode.Singleton);

      RemotingServices.Marshal(new ItemRelationDB(applicationContext.GetObject<IItemRelationService>()),
        "ItemRelationDB", typeof(IItemRelationDB));

      // Client.IEntityRelationService and Relation.IEntityRelationService share a simple name but
      // are different types, so the namespace is spelled out. This one feeds EntityRelationDB, the
      // custom and project/contact report DBs, ContactDB and CompanyDB. The Relation one is used
      // only by OpportunityReportDB.
      var entityRelationService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>();
      RemotingServices.Marshal(new EntityRelationDB(entityRelationService), "EntityRelationDB",
        typeof(IEntityRelationDB));

      // serverSharedSettings goes to InfoFloInvoiceDB, CustomReportDB and ContactReportDB further
      // down. The Module IContactService, as opposed to the Client one fetched later for
      // ContactDB, feeds the report DBs and ContactDB.
      var serverSharedSettings = applicationContext.GetObject<IServerSettingDao>();
      var contactService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.IContactService>();
      // Client.ICategoryService backs CategoryDB. The Module interface with the same simple name
      // is resolved separately for CustomReport1DB.
      var categoryService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>();
      var categorySyncHeaderService = applicationContext.GetObject<ICategorySyncHeaderService>();
      RemotingServices.Marshal(new CategoryDB(categoryService, categorySyncHeaderService), "CategoryDB",
        typeof(ICategoryDB));

      // Receives the injected file transfer server. The FileTransferServer URI published later
      // serves a separate instance created with new.
      RemotingServices.Marshal(new DocumentDB(fileTransferServer), "DocumentDB", typeof(IDocumentDB));
      RemotingServices.Marshal(new DocumentTypeDB(), "DocumentTypeDB", typeof(IDocumentTypeDB));

      var contactMetaService = applicationContext.GetObject<IContactMetaService>("ContactMetaService");
      RemotingServices.Marshal(new ContactMetaDB(contactMetaService), "ContactMetaDB", typeof(IContactMetaDB));

      RemotingServices.Marshal(
        new CompanyMetaDB(applicationContext.GetObject<ICompanyMetaService>("CompanyMetaService")),
        "CompanyMetaDB",
        typeof(ICompanyMetaDB));

      var projectMetaService = applicationContext.GetObject<IProjectMetaService>("ProjectMetaService");
      RemotingServices.Marshal(new ProjectMetaDB(projectMetaService), "ProjectMetaDB", typeof(IProjectMetaDB));

      var opportunityMetaService = applicationContext.GetObject<IOpportunityMetaService>("OpportunityMetaService");
      RemotingServices.Marshal(new OpportunityMetaDB(opportunityMetaService), "OpportunityMetaDB",
        typeof(IOpportunityMetaDB));

      var taskMetaService = applicationContext.GetObject<ITaskMetaService>("TaskMetaService");
      RemotingServices.Marshal(new TaskMetaDB(taskMetaService), "TaskMetaDB", typeof(ITaskMetaDB));
      RemotingServices.Marshal(
        new ServerSettingDB(applicationContext.GetObject<IPermissionService>()),
        "ServerSettingDB", typeof(IServerSettingDB));
      // An untyped lookup by name followed by a cast. If that definition does not implement
      // IConfigurationManager, the cast throws InvalidCastException and Start fails.
      // ServicesBroadcast repeats the same lookup.
      RemotingServices.Marshal(
        new AudioVisualServerDB((IConfigurationManager)applicationContext.GetObject("LocalAppSettingsDao")),
        "AudioVisualServerDB",
        typeof(IAudioVisualServerDB));


      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserSettingDB),
        "UserSettingDB", WellKnownObjectMode.Singleton);

      RemotingServices.Marshal(new OpportunityTypeDB(
          applicationContext.GetObject<IOpportunityTypeService>("OpportunityTypeService")), "OpportunityTypeDB",
        typeof(IOpportunityTypeDB));

      RemotingServices.Marshal(
        new OpportunityStageDB(applicationContext.GetObject<IOpportunityStageService>("OpportunityStageService")),
        "OpportunityStageDB",
        typeof(IOpportunityStageDB));

      RemotingServices.Marshal(
        new PhoneStageDB(applicationContext.GetObject<IPhoneStageService>("PhoneStageService")),
        "PhoneStageDB",
        typeof(IPhoneStageDB));

      RemotingServices.Marshal(
        new TaskTemplateDB(applicationContext.GetObject<ITaskTemplateService>()),
        "TaskTemplateDB",
        typeof(ITaskTemplateDB));
      RemotingServices.Marshal(
        new TaskTemplateListDB(applicationContext.GetObject<ITaskTemplateListService>()),
        "TaskTemplateListDB",
        typeof(ITaskTemplateListDB));
      RemotingServices.Marshal(
        new TaskTemplateListBuildDB(applicationContext.GetObject<ITaskTemplateListBuildService>()),
        "TaskTemplateListBuildDB",
        typeof(ITaskTemplateListBuildDB));

      // Stored in a field rather than a local. AccountDB and WordPressAccountDB use it here, and
      // StartTaskReminder later hands it to all three reminder managers.
      accountService = applicationContext.GetObject<IAccountService>("AccountService");
      var accountAggregateService = applicationContext.GetObject<IAccountAggregateService>();
      var wordPressConfigService = applicationContext.GetObject<IWordPressConfigService>();
      var mailServerUtils = new MailServerUtils();
      RemotingServices.Marshal(new AccountDB(accountService, accountAggregateService), "AccountDB",
        typeof(IAccountDB));

      // Resolved by type and reused for QuickBooksOnlineAccountDB and LocalSettingDB in this
      // method. RemoteServerObjects does its own lookup.
      var localAppSettingsDao = applicationContext.GetObject<ILocalAppSettingsDao>();
      RemotingServices.Marshal(
        new EmailAccountDB(applicationContext.GetObject<IEmailAccountService>(), mailServerUtils), "EmailAccountDB",
        typeof(IEmailAccountDB));

      var googleAccountService = applicationContext.GetObject<IGoogleAccountService>();
      var googleAuthInfoService = applicationContext.GetObject<IGoogleAuthInfoService>();
      var googleAccountInfoService = applicationContext.GetObject<IGoogleAccountInfoService>();

      RemotingServices.Marshal(
        new GoogleAccountDB(googleAccountService,
          googleAuthInfoService, googleAccountInfoService),
        "GoogleAccountDB", typeof(IGoogleAccountDB));

      var quickBooksOnlineContactEntityService =
        applicationContext.GetObject<IQuickBooksOnlineContactEntityService>();
      RemotingServices.Marshal(
        new QuickBooksOnlineAccountDB(localAppSettingsDao, quickBooksOnlineContactEntityService),
        "QuickBooksOnlineAccountDB", typeof(IQuickBooksOnlineAccountDB));

      RemotingServices.Marshal(new WordPressAccountDB(wordPressConfigService, accountService), "WordPressAccountDB",
        typeof(IWordPressAccountDB));
      // This is the second endpoint for the same class. Its URI differs from the singleton
      // registered above, so both coexist.
      RemotingServices.Marshal(
        new EmailAccountTemplateDB(applicationContext.GetObject<IEmailAccountTemplateService>("EmailAccountTemplateService")),
        "EmailAccountTemplateServiceDB", typeof(IEmailAccountTemplateDB));

      RemotingServices.Marshal(new NoteDB(applicationContext.GetObject<INoteService>("NoteService")),
        "NoteDB",
        typeof(INoteDB));
      RemotingServices.Marshal(
        new NoteSettingsDB(applicationContext.GetObject<INoteSettingsService>("NoteSettingsService")),
        "NoteSettingsDB",
        typeof(INoteSettingsDB));
      RemotingServices.Marshal(new NoteTypeDB(applicationContext.GetObject<INoteTypeService>("NoteTypeService")),
        "NoteTypeDB",
        typeof(INoteTypeDB));

      // Kept in a field for OpportunityReminderManager, and reused locally by OpportunityReportDB.
      opportunityService = applicationContext.GetObject<IOpportunityService>("OpportunityService");
      RemotingServices.Marshal(
        new OpportunityDB(opportunityService),
        "OpportunityDB", typeof(IOpportunityDB));


      // Kept in a field for TaskReminderManager, and reused locally by TaskReportDB.
      taskService = applicationContext.GetObject<ITaskService>("TaskService");
      RemotingServices.Marshal(
        new TaskDB(taskService),
        "TaskDB", typeof(ITaskDB));
      RemotingServices.Marshal(
        new TaskStatusDB(applicationContext.GetObject<ITaskStatusService>("TaskStatusService")),
        "TaskStatusDB", typeof(ITaskStatusDB));
      RemotingServices.Marshal(
        new TaskPriorityDB(applicationContext.GetObject<ITaskPriorityService>("TaskPriorityService")),
        "TaskPriorityDB",
        typeof(ITaskPriorityDB));
      RemotingServices.Marshal(
        new TaskTypeDB(applicationContext.GetObject<ITaskTypeService>("TaskTypeService")), "TaskTypeDB",
        typeof(ITaskTypeDB));

      // Fetched here but consumed later: the contact link goes to ContactDB and TaskReportDB, the
      // company link to CompanyDB.
      var taskToContactService = applicationContext.GetObject<ITaskToContactService>();
      var taskToCompanyService = applicationContext.GetObject<ITaskToCompanyService>();


      // Client.IProjectService. The report endpoints further down use the Module interface of the
      // same simple name.
      RemotingServices.Marshal(new ProjectDB(applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IProjectService>()),
        "ProjectDB", typeof(IProjectDB));
      RemotingServices.Marshal(
        new ProjectAutoItemDB(applicationContext.GetObject<IProjectAutoItemService>()),
        "ProjectAutoItemDB", typeof(IProjectAutoItemDB));


      RemotingServices.Marshal(new CalendarCategoryDB(),
        "CalendarCategoryDB", typeof(ICalendarCategoryDB));


      // A new instance, not the injected server. It and the two proxies in RemoteServerObjects all
      // advertise IFileTransferServer, so only the URI tells them apart.
      RemotingServices.Marshal(new FileTransferServer(),
        "FileTransferServer", typeof(IFileTransferServer));

      RemotingServices.Marshal(new BandwidthTest.BandwidthTest(), "BandwidthTest", typeof(IBandwidthTest));

      RemotingServices.Marshal(
        new GatheringDB(applicationContext.GetObject<IGatheringService>("GatheringService"), asyncRequestCache),
        "GatheringDB", typeof(IGatheringDB));
      RemotingServices.Marshal(
        new RosterDB(applicationContext.GetObject<IRosterService>("RosterService"), asyncRequestCache),
        "RosterDB", typeof(IRosterDB));

      var invoiceBaseService = applicationContext.GetObject<IInvoiceBaseService>("InvoiceBaseService");
      RemotingServices.Marshal(
        new InvoiceBaseDB(invoiceBaseService, asyncRequestCache),
        "InvoiceBaseDB", typeof(IInvoiceBaseDB));
      RemotingServices.Marshal(
        new InvoiceProductDB(applicationContext.GetObject<IInvoiceProductService>("InvoiceProductService")),
        "InvoiceProductDB",
        typeof(IInvoiceProductDB));
      RemotingServices.Marshal(
        new InvoiceStatusDB(applicationContext.GetObject<IInvoiceStatusService>("InvoiceStatusService")),
        "InvoiceStatusDB",
        typeof(IInvoiceStatusDB));
      RemotingServices.Marshal(new TaxDB(applicationContext.GetObject<ITaxService>("TaxService")),
        "TaxDB", typeof(ITaxDB));
      RemotingServices.Marshal(
        new InvoiceDiscountDB(applicationContext.GetObject<IInvoiceDiscountService>("InvoiceDiscountService")),
        "InvoiceDiscountDB", typeof(IInvoiceDiscountDB));
      RemotingServices.Marshal(
        new CurrencyDB(applicationContext.GetObject<ICurrencyService>("CurrencyService")),
        "CurrencyDB", typeof(ICurrencyDB));
      RemotingServices.Marshal(
        new InvoiceTermDB(applicationContext.GetObject<IInvoiceTermService>("InvoiceTermService")),
        "InvoiceTermDB",
        typeof(IInvoiceTermDB));
      RemotingServices.Marshal(
        new InvoiceTemplateDB(applicationContext.GetObject<IInvoiceTemplateService>("InvoiceTemplateService")),
        "InvoiceTemplateDB",
        typeof(IInvoiceTemplateDB));
      RemotingServices.Marshal(
        new InvoiceNumberDB(applicationContext.GetObject<IInvoiceNumberService>("InvoiceNumberService")),
        "InvoiceNumberDB", typeof(IInvoiceNumberDB));
      RemotingServices.Marshal(
        new InvoicePaymentMethodDB(
          applicationContext.GetObject<IInvoicePaymentMethodService>("InvoicePaymentMethodService")), "InvoicePaymentMethodDB",
        typeof(IInvoicePaymentMethodDB));

      RemotingServices.Marshal(
        new InfoFloInvoiceDB(applicationContext.GetObject<IInfoFloInvoiceService>(), serverSharedSettings),
        "InfoFloInvoiceDB",
        typeof(IInfoFloInvoiceDB));
      RemotingServices.Marshal(
        new InvoiceCompanyDB(applicationContext.GetObject<IInvoiceCompanyService>("InvoiceCompanyService")),
        "InvoiceCompanyDB",
        typeof(IInvoiceCompanyDB));
      RemotingServices.Marshal(
        new WaybillDB(applicationContext.GetObject<IWaybillService>("WaybillService")),
        "WaybillDB",
        typeof(IWaybillDB));
      RemotingServices.Marshal(
        new WaybillStatusDB(applicationContext.GetObject<IWaybillStatusService>("WaybillStatusService")),
        "WaybillStatusDB", typeof(IWaybillStatusDB));
      RemotingServices.Marshal(
        new WaybillServiceTypeDB(
          applicationContext.GetObject<IWaybillServiceTypeService>("WaybillServiceTypeService")),
        "WaybillServiceTypeDB",
        typeof(IWaybillServiceTypeDB));
      RemotingServices.Marshal(
        new WaybillPackageTypeDB(
          applicationContext.GetObject<IWaybillPackageTypeService>("WaybillPackageTypeService")), "WaybillPackageTypeDB",
        typeof(IWaybillPackageTypeDB));
      RemotingServices.Marshal(
        new WaybillDiscountDB(applicationContext.GetObject<IWaybillDiscountService>("WaybillDiscountService")),
        "WaybillDiscountDB", typeof(IWaybillDiscountDB));

      RemotingServices.Marshal(new TicketDB(applicationContext.GetObject<ITicketService>("TicketService")),
        "TicketDB",
        typeof(ITicketDB));
      RemotingServices.Marshal(
        new TicketStatusDB(applicationContext.GetObject<ITicketStatusService>("TicketStatusService")),
        "TicketStatusDB",
        typeof(ITicketStatusDB));
      RemotingServices.Marshal(
        new TicketCategoryDB(applicationContext.GetObject<ITicketCategoryService>("TicketCategoryService")),
        "TicketCategoryDB",
        typeof(ITicketCategoryDB));
      RemotingServices.Marshal(new TicketReplyDB(applicationContext.GetObject<ITicketReplyService>()),
        "TicketReplyDB",
        typeof(ITicketReplyDB));

      // CustomReportDB takes only the shared cache and server settings. Its two numbered siblings
      // below need many entity services.
      RemotingServices.Marshal(new CustomReportDB(asyncRequestCache, serverSharedSettings), "CustomReportDB",
        typeof(ICustomReportDB));

      // These three Module-side services join contactMetaService, contactService and
      // entityRelationService, all resolved above, as inputs to CustomReport1DB.
      var moduleCategoryService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.ICategoryService>();
      var phoneNumberService = applicationContext.GetObject<IPhoneNumberService>();
      var postAddressService = applicationContext.GetObject<IPostAddressService>();
      RemotingServices.Marshal(
        new CustomReport1DB(asyncRequestCache, moduleCategoryService, contactMetaService, contactService, entityRelationService, phoneNumberService,
          postAddressService), "CustomReport1DB", typeof(ICustomReport1DB));

      // Module project and company services. They are shared by CustomReport2DB, ProjectReportDB
      // and OpportunityReportDB.
      var projectService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.IProjectService>();
      var companyService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>();
      RemotingServices.Marshal(
        new CustomReport2DB(asyncRequestCache, projectService, projectMetaService, contactService,
          entityRelationService, companyService, contactMetaService, postAddressService),
        "CustomReport2DB", typeof(ICustomReport2DB));

      var reportingHelperService = applicationContext.GetObject<IReportingHelperService>();
      var userService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IUserService>();
      RemotingServices.Marshal(
        new ProjectReportDB(asyncRequestCache, projectService, projectMetaService, contactService,
          entityRelationService, reportingHelperService, userService), "ProjectReportDB",
        typeof(IProjectReportDB));
      RemotingServices.Marshal(
        new ContactReportDB(asyncRequestCache, contactService, entityRelationService,
          contactMetaService, userService, reportingHelperService, serverSharedSettings), "ContactReportDB",
        typeof(IContactReportDB));

      RemotingServices.Marshal(
        new QuickBooksSyncDB(applicationContext
          .GetObject<IQuickBooksSyncControlService>()), "QuickBooksSyncDB", typeof(IQuickBooksSyncDB));

      var syncAccountEventTriggerService =
        applicationContext.GetObject<ISyncAccountEventTriggerService>();
      var syncAccountProgressServiceFactory =
        applicationContext.GetObject<ISyncAccountProgressServiceFactory>();
      RemotingServices.Marshal(
        new AccountSyncDB(syncAccountEventTriggerService, syncAccountProgressServiceFactory),
        "AccountSyncDB",
        typeof(IAccountSyncDB));


      RemotingServices.Marshal(
        new OutlookCalendarHeaderPairDB(
          applicationContext.GetObject<IOutlookCalendarHeaderPairService>("OutlookCalendarHeaderPairService")),
        "OutlookCalendarHeaderPairDB", typeof(IOutlookCalendarHeaderPairDB));
      RemotingServices.Marshal(
        new OutlookCategoryHeaderPairDB(
          applicationContext.GetObject<IOutlookCategoryHeaderPairService>("OutlookCategoryHeaderPairService")),
        "OutlookCategoryHeaderPairDB",
        typeof(IOutlookCategoryHeaderPairDB));
      var outlookContactHeaderPairService =
        applicationContext.GetObject<IOutlookContactHeaderPairService>("OutlookContactHeaderPairService");
      RemotingServices.Marshal(
        new OutlookContactHeaderPairDB(outlookContactHeaderPairService), "OutlookContactHeaderPairDB",
        typeof(IOutlookContactHeaderPairDB));
      RemotingServices.Marshal(
        new OutlookEmailHeaderPairDB(
          applicationContext.GetObject<IOutlookEmailHeaderPairService>("OutlookEmailHeaderPairService")),
        "OutlookEmailHeaderPairDB",
        typeof(IOutlookEmailHeaderPairDB));

      RemotingServices.Marshal(
        new OutlookCalendarExclusionDB(
          applicationContext.GetObject<IOutlookCalendarExclusionService>()), "OutlookCalendarExclusionDB",
        typeof(IOutlookCalendarExclusionDB));
      RemotingServices.Marshal(
        new OutlookCalendarOutlookExclusionDB(
          applicationContext.GetObject<IOutlookCalendarOutlookExclusionService>()), "OutlookCalendarOutlookExclusionDB",
        typeof(IOutlookCalendarOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookCategoryExclusionDB(
          applicationContext.GetObject<IOutlookCategoryExclusionService>()), "OutlookCategoryExclusionDB",
        typeof(IOutlookCategoryExclusionDB));
      RemotingServices.Marshal(
        new OutlookCategoryOutlookExclusionDB(
          applicationContext.GetObject<IOutlookCategoryOutlookExclusionService>()), "OutlookCategoryOutlookExclusionDB",
        typeof(IOutlookCategoryOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookContactExclusionDB(
          applicationContext.GetObject<IOutlookContactExclusionService>()), "OutlookContactExclusionDB",
        typeof(IOutlookContactExclusionDB));
      RemotingServices.Marshal(
        new OutlookContactOutlookExclusionDB(
          applicationContext.GetObject<IOutlookContactOutlookExclusionService>()), "OutlookContactOutlookExclusionDB",
        typeof(IOutlookContactOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookEmailExclusionDB(
          applicationContext.GetObject<IOutlookEmailExclusionService>()), "OutlookEmailExclusionDB",
        typeof(IOutlookEmailExclusionDB));
      RemotingServices.Marshal(
        new OutlookEmailOutlookExclusionDB(
          applicationContext.GetObject<IOutlookEmailOutlookExclusionService>()), "OutlookEmailOutlookExclusionDB",
        typeof(IOutlookEmailOutlookExclusionDB));


      // The ToContact and ToCompany services are fetched as two parallel groups of six. Each
      // group, with the task links from above, goes to ContactDB or CompanyDB respectively.
      // invoiceToContactService is also reused by InvoiceReportDB.
      var opportunityToContactService = applicationContext.GetObject<IOpportunityToContactService>();
      var invoiceToContactService = applicationContext.GetObject<IInvoiceToContactService>();
      var waybillToContactService = applicationContext.GetObject<IWaybillToContactService>();
      var ticketToContactService = applicationContext.GetObject<ITicketToContactService>();
      var noteToContactService = applicationContext.GetObject<INoteToContactService>();
      var phoneToContactService = applicationContext.GetObject<IPhoneToContactService>();

      var opportunityToCompanyService = applicationContext.GetObject<IOpportunityToCompanyService>();
      var invoiceToCompanyService = applicationContext.GetObject<IInvoiceToCompanyService>();
      var waybillToCompanyService = applicationContext.GetObject<IWaybillToCompanyService>();
      var ticketToCompanyService = applicationContext.GetObject<ITicketToCompanyService>();
      var noteToCompanyService = applicationContext.GetObject<INoteToCompanyService>();
      var phoneToCompanyService = applicationContext.GetObject<IPhoneToCompanyService>();

      // One sharing monitor service is passed to both ContactDB and CompanyDB.
      var sharingMonitorService = applicationContext.GetObject<ISharingMonitorService>();

      var contactSyncHeaderService = applicationContext.GetObject<IContactSyncHeaderService>("ContactSyncHeaderService");
      var quickBooksHeaderPairRepositoryService =
        applicationContext.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService");
      var quickBooksEntityMetaRepositoryService =
        applicationContext.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService");
      // Client-side contact service, distinct from the Module contactService. ContactDB receives
      // both.
      var clientContactService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IContactService>();
      // One date-range service reference is passed to ContactDB, CompanyDB and
      // ContactToCompanyDateRangeDB, so the three endpoints work on the same service.
      var contactToCompanyDateRangeService = applicationContext.GetObject<IContactToCompanyDateRangeService>();


      RemotingServices.Marshal(
        new ContactDB(entityRelationService, asyncRequestCache, clientContactService,
          contactService,
          taskToContactService, opportunityToContactService,
          invoiceToContactService, waybillToContactService,
          ticketToContactService, noteToContactService,
          phoneToContactService, sharingMonitorService,
          contactSyncHeaderService, outlookContactHeaderPairService,
          quickBooksHeaderPairRepositoryService, quickBooksEntityMetaRepositoryService, contactToCompanyDateRangeService), "ContactDB",
        typeof(IContactDB));

      // The Client-side company service. CompanyDB gets it together with the shared relation,
      // cache and link services.
      var clientCompanyService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.ICompanyService>();

      RemotingServices.Marshal(
        new CompanyDB(entityRelationService, asyncRequestCache, clientCompanyService,
          taskToCompanyService, opportunityToCompanyService,
          invoiceToCompanyService, waybillToCompanyService,
          ticketToCompanyService, noteToCompanyService,
          phoneToCompanyService, sharingMonitorService, contactToCompanyDateRangeService), "CompanyDB",
        typeof(ICompanyDB));


      RemotingServices.Marshal(new ContactToCompanyDateRangeDB(contactToCompanyDateRangeService), "ContactToCompanyDateRangeDB",
        typeof(IContactToCompanyDateRangeDB));

      RemotingServices.Marshal(
        new RelationDB(
          applicationContext.GetObject<IRelationService>("RelationService")), "RelationDB",
        typeof(IRelationDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(FormConfigDB),
        "FormConfigDB", WellKnownObjectMode.Singleton);

      savedSearchService = applicationContext.GetObject<ISavedSearchService>("SavedSearchService");
      RemotingServices.Marshal(new SavedSearchDB(savedSearchService), "SavedSearchDB", typeof(ISavedSearchDB));

      RemotingServices.Marshal(
        new UserSMSNumberDB(applicationContext.GetObject<IUserSMSNumberService>("UserSMSNumberService")),
        "UserSMSNumberDB", typeof(IUserSMSNumberDB));

      // Stored in a field. SMSMainDB also receives it directly.
      smsMainService = applicationContext.GetObject<ISMSMainService>("SMSMainService");
      var smsMainRelationService = applicationContext.GetObject<ISMSMainRelationService>();
      RemotingServices.Marshal(new SMSMainDB(smsMainService, smsMainRelationService), "SMSMainDB",
        typeof(ISMSMainDB));

      var smsDetailService = applicationContext.GetObject<ISMSDetailService>("SMSDetailService");
      var smsMessageSendService = applicationContext.GetObject<ISMSMessageSendService>();
      RemotingServices.Marshal(new SMSDetailDB(smsDetailService, smsMessageSendService), "SMSDetailDB",
        typeof(ISMSDetailDB));

      RemotingServices.Marshal(
        new SMSTemplateDB(applicationContext.GetObject<IMessageTemplateService>("MessageTemplateService")),
        "SMSTemplateDB",
        typeof(ISMSTemplateDB));

      RemotingServices.Marshal(
        new UserGroupDB(applicationContext.GetObject<PELDEBEX.ServerCluster.Permission.IUserGroupService>("UserGroupService")),
        "UserGroupDB",
        typeof(IUserGroupDB));

      RemotingServices.Marshal(
        new TaskReportDB(asyncRequestCache, contactService, taskToContactService, taskMetaService,
          userService, taskService, reportingHelperService), "TaskReportDB", typeof(ITaskReportDB));

      RemotingServices.Marshal(
        new InvoiceReportDB(asyncRequestCache, contactService, invoiceToContactService,
          userService, invoiceBaseService, reportingHelperService), "InvoiceReportDB",
        typeof(IInvoiceReportDB));

      // The Relation-namespace interface, used only by OpportunityReportDB below.
      var relationEntityRelationService = applicationContext.GetObject<PELDEBEX.ServerCluster.Relation.IEntityRelationService>();
      RemotingServices.Marshal(
        new OpportunityReportDB(asyncRequestCache, opportunityService, contactService, projectService,
          relationEntityRelationService, opportunityMetaService, contactMetaService, projectMetaService,
          reportingHelperService), "OpportunityReportDB", typeof(IOpportunityReportDB));

      // Reuses the ILocalAppSettingsDao resolved earlier in this method.
      RemotingServices.Marshal(new LocalSettingDB(localAppSettingsDao), "LocalSettingDB",
        typeof(ILocalSettingDB));

      RemotingServices.Marshal(
        new Microsoft365AuthDB(applicationContext.GetObject<IMicrosoft365AuthService>()),
        "Microsoft365AuthDB", typeof(IMicrosoft365AuthDB));

      var microsoft365AccountService = applicationContext.GetObject<IMicrosoft365AccountService>();
      var microsoft365AccountInfoService = applicationContext.GetObject<IMicrosoft365AccountInfoService>();
      RemotingServices.Marshal(
        new Microsoft365AccountDB(microsoft365AccountService, microsoft365AccountInfoService),
        "Microsoft365AccountDB", typeof(IMicrosoft365AccountDB));
    }

    /// <summary>
    /// Publishes the messaging, login, file proxy and catalog endpoints, then starts four buffered
    /// event monitors. The monitors begin running during publishing, before StartTaskReminder.
    /// </summary>
    private void RemoteServerObjects() {
      var localAppSettingsDao = applicationContext.GetObject<ILocalAppSettingsDao>();
      // MessageServer is bound to the to-client queue name, while MessageProxy below is bound to
      // the to-message-server queue name. Both queue names come from
      // PELDEBEX.Utils.Common.Constants, and the URI comes from the Constants type in scope here.
      RemotingServices.Marshal(
        new MessageServer(msgQueueFactory, localAppSettingsDao, PELDEBEX.Utils.Common.Constants.ToClientMsmqName), Constants.MsgServerUri,
        typeof(IMessageServer));
      // Publishes whatever object the accessor returns for that queue name, not an instance
      // created here.
      RemotingServices.Marshal(MessageProxy.InstanceOf(PELDEBEX.Utils.Common.Constants.ToMessageServerMsmqName),
        "MessageProxy",
        typeof(IMessageProxy));
      // Receives the same channel settings that StartChannelCS registered the channel with.
      RemotingServices.Marshal(new AppLoginService(channelSettings), "AppLoginService", typeof(ILoginService));
      // The proxy built in the constructor. A second proxy wraps the e-mail gateway server, and
      // both advertise IFileTransferServer under their own URIs.
      RemotingServices.Marshal(fileServerProxy, "FileServerProxy", typeof(IFileTransferServer));
      RemotingServices.Marshal(
        new FileServerProxy(emailGatewayFileTransferServer),
        "EmailGatewayFileServerProxy", typeof(IFileTransferServer));

      // A fully qualified, runtime-created singleton, like those registered in RemoteBaseObjects.
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PELDEBEX.ServerCluster.Application.Catalog.CatalogStore), "CatalogStore", WellKnownObjectMode.Singleton);

      // The item-new monitor is assembled here from a named target and a one-source list. The
      // other three monitors come ready-built from the context and are only started.
      var bufferedEventTarget = applicationContext.GetObject<IBufferedEventTarget>("MessageServerEventTarget");
      var itemNewEventSource = applicationContext.GetObject<IBufferedEventSource>("ItemNewEventSource");

      var itemNewEventSources = new List<IBufferedEventSource> { itemNewEventSource };
      var itemNewEventMonitor = new BufferedEventMonitor("ItemNewEventMonitor", bufferedEventTarget, itemNewEventSources);
      // Started immediately. The monitor is a local, so no field keeps a reference to it.
      itemNewEventMonitor.Start();

      var sharingEventMonitor = applicationContext.GetObject<IBufferedEventMonitor>("SharingEventMonitor");

      sharingEventMonitor.Start();

      var syncAccountEventMonitor = applicationContext.GetObject<IBufferedEventMonitor>("SyncAccountEventMonitor");
      syncAccountEventMonitor.Start();

      var reminderEventMonitor =
        applicationContext.GetObject<IBufferedEventMonitor>("ReminderEventMonitor");
      reminderEventMonitor.Start();
    }

    /// <summary>
    /// Registers a client-side and a server-side encrypted TCP channel under distinct names,
    /// passing the numeric arguments through as given, then publishes the offline sync objects.
    /// </summary>
    private void RemoteDBObjects() {
      EncryptedClientChannel.RegisterEncryptedTcpChannel("EncryptedClientChannel", 60000, 600000);
      EncryptedServerChannel.RegisterEncryptedTcpChannel("EncryptedServerChannel", 24124);

      // OfflineSyncService is created here and advertised as its concrete class. The process and
      // schedule objects are obtained from the context rather than created here, and are
      // advertised by interface.
      RemotingServices.Marshal(new OfflineSyncService(), "OfflineSyncService", typeof(OfflineSyncService));
      RemotingServices.Marshal(applicationContext.GetObject<OfflineSyncProcess>(), "OfflineSyncProcess",
        typeof(IOfflineSyncProcess));

      RemotingServices.Marshal(applicationContext.GetObject<OfflineSyncScheduleDao>(), "OfflineSyncScheduleDao",
        typeof(IOfflineSyncScheduleDao));
    }


    /// <summary>
    /// Looks the configuration up again through ContextRegistry instead of the applicationContext
    /// field. The cast throws if the LocalAppSettingsDao definition is not an
    /// IConfigurationManager.
    /// </summary>
    private void ServicesBroadcast() {
      var configurationManager =
        (IConfigurationManager)ContextRegistry.GetContext().GetObject("LocalAppSettingsDao");
      // The broadcast is built from the application server database config and stored so that
      // StopServicesBroadcast stops this same instance.
      availableBroadcast = new AvailableBroadcast(configurationManager.ApplicationServerDB.Config);
      availableBroadcast.Start();
    }

    /// <summary>
    /// Dereferences availableBroadcast without a check. If Start failed before ServicesBroadcast,
    /// the field is null and Stop's catch logs the resulting exception.
    /// </summary>
    private void StopServicesBroadcast() {
      availableBroadcast.Stop();
    }


    /// <summary>
    /// The calendar manager comes from an accessor that takes accountService. The task and
    /// opportunity managers are new instances held in fields, and every Start call replaces them.
    /// Each of these depends on service fields that RemoteBaseObjects assigns.
    /// </summary>
    private void StartTaskReminder() {
      CalendarReminderManager.InstanceOf(accountService).Start();
      taskReminderManager = new TaskReminderManager(taskService, accountService);
      taskReminderManager.Start();
      opportunityReminderManager = new OpportunityReminderManager(opportunityService, accountService);
      opportunityReminderManager.Start();
    }

    /// <summary>
    /// Stops the managers in the order they started. The calendar manager is reached through the
    /// accessor again, with the same accountService.
    /// </summary>
    private void StopTaskReminder() {
      CalendarReminderManager.InstanceOf(accountService).Stop();
      taskReminderManager.Stop();
      opportunityReminderManager.Stop();
    }

    private void AutoCleanTemp() {
      // Created and started as a local, so no reference remains for Stop to use.
      var autoCleanTemp = new AutoCleanTemp();
      autoCleanTemp.Start();
    }
  }
}
