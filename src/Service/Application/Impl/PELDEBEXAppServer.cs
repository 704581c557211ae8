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
  public class PELDEBEXAppServer : MarshalByRefObject, IServerControl {
    private static readonly ILogger logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

    public static PELDEBEXAppServer Instance;

    private readonly IMessageQueueFactory msgQueueFactory;
    private readonly IChannelSettings channelSettings;
    private readonly IFileTransferServer fileTransferServer;
    private readonly FileServerProxy fileServerProxy;
    private readonly IFileTransferServer emailGatewayFileTransferServer;
    private readonly IEmailSending emailSending;

    private IApplicationContext applicationContext;
    private IAccountService accountService;
    private ITaskService taskService;
    private TaskReminderManager taskReminderManager;
    private IOpportunityService opportunityService;
    private ISavedSearchService savedSearchService;
    private ISMSMainService smsMainService;
    private OpportunityReminderManager opportunityReminderManager;
    private AvailableBroadcast availableBroadcast;

    public PELDEBEXAppServer(IMessageQueueFactory messageQueueFactory, IChannelSettings channelSettings,
      IFileTransferServer fileTransferServer, IFileTransferServer emailGatewayFileTransferServer,
      IEmailSending emailSending) {
      msgQueueFactory = messageQueueFactory;
      this.channelSettings = channelSettings;
      this.fileTransferServer = fileTransferServer;
      fileServerProxy = new FileServerProxy(this.fileTransferServer);
      this.emailGatewayFileTransferServer = emailGatewayFileTransferServer;
      this.emailSending = emailSending;

      Instance = this;
    }

    public void Start() {
      try {
        logger.LogInformation(PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
        applicationContext = ContextRegistry.GetContext();
        new ProcessMessage(msgQueueFactory, PELDEBEX.Utils.Common.Constants.ToEmailGatewayServerMsmqName, ServerLogName.PolicyLog, ServerType.EmailGatewayServer, null, emailSending, null);
        logger.LogInformation(PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
        StartChannelCS();
        logger.LogInformation(PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
        StartAccount();
        StartTaskReminder();
        ServicesBroadcast();
        CleanUp.InstanceOf();
        AutoCleanTemp();
        logger.LogInformation(PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
      } catch (Exception ex) {
        logger.LogError(ex, PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
        throw new ApplicationException(ex.Message, ex);
      }
    }

    public void Stop() {
      try {
        CleanUp.InstanceOf().Stop();
        StopTaskReminder();
        StopEmailServer();
        logger.LogInformation(PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
      } catch (Exception ex) {
        logger.LogError(ex, PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
      }
    }

    public override object InitializeLifetimeService() {
      return null;
    }

    private void StartChannelCS() {
      try {
        AppSrvChannel.RegisterApplicationServerChannel(channelSettings);
      } catch (Exception ex) {
        logger.LogError(ex, PELDEBEX_Language.UPYHCT44, Array.Empty<object>());
        throw;
      }
    }

    private void StartAccount() {
      RemoteBaseObjects();
      RemoteServerObjects();
      RemoteDBObjects();
    }

    private void RemoteBaseObjects() {
      var clientLicenseService = applicationContext.GetObject<IUserLicenseService>();
      var licenseProxy = applicationContext.GetObject<ILicenseProxy>();

      RemotingServices.Marshal(new ClientLicenseManager(clientLicenseService, licenseProxy), PELDEBEX_Language.UPYHCT44,
        typeof(ClientLicenseManager));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(DocumentTemplateDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(MSWordTemplateDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(MSWordFieldDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(VersionDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(EmailAddressDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(FolderDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(IMAccountDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PhoneNumberDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PostAddressDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ScanDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);

      RemotingServices.Marshal(
        new ProjectTypeDB(applicationContext.GetObject<IProjectTypeService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IProjectTypeDB));
      RemotingServices.Marshal(new ProjectPropertyDB(applicationContext.GetObject<IProjectPropertyService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IProjectPropertyDB));
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserExtensionDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ItemNewDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);


      RemotingServices.Marshal(new EmailDB(applicationContext.GetObject<IEmailSyncHeaderService>()),
        PELDEBEX_Language.UPYHCT44,
        typeof(IEmailDB));

      var phoneService = applicationContext.GetObject<IPhoneService>(PELDEBEX_Language.UPYHCT44);
      var phoneRelationService = applicationContext.GetObject<IPhoneRelationService>();
      RemotingServices.Marshal(new PhoneDB(phoneService, phoneRelationService),PELDEBEX_Language.UPYHCT44, typeof(IPhoneDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ClientConfigDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);

      var calendarService = applicationContext.GetObject<ICalendarService>();
      var calendarSyncHeaderService = applicationContext.GetObject<ICalendarSyncHeaderService>();
      RemotingServices.Marshal(new CalendarDB(calendarService, calendarSyncHeaderService), PELDEBEX_Language.UPYHCT44,
        typeof(ICalendarDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(RecurrenceDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(CommentDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);

      var asyncRequestCache = applicationContext.GetObject<IAsyncRequestCache>();
      RemotingServices.Marshal(new DocumentCategoryDB(asyncRequestCache), PELDEBEX_Language.UPYHCT44,
        typeof(IDocumentCategoryDB));
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(EmailAccountTemplateDB),
        PELDEBEX_Language.UPYHCT44, WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(ReportingDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(AutoUpdateDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);
      RemotingConfiguration.RegisterWellKnownServiceType(typeof(BulkEmailDB), PELDEBEX_Language.UPYHCT44,
        WellKnownObjectMode.Singleton);

      RemotingServices.Marshal(new ItemRelationDB(applicationContext.GetObject<IItemRelationService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IItemRelationDB));

      var entityRelationService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>();
      RemotingServices.Marshal(new EntityRelationDB(entityRelationService), PELDEBEX_Language.UPYHCT44,
        typeof(IEntityRelationDB));

      var serverSharedSettings = applicationContext.GetObject<IServerSettingDao>();
      var contactService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.IContactService>();
      var categoryService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>();
      var categorySyncHeaderService = applicationContext.GetObject<ICategorySyncHeaderService>();
      RemotingServices.Marshal(new CategoryDB(categoryService, categorySyncHeaderService), PELDEBEX_Language.UPYHCT44,
        typeof(ICategoryDB));

      RemotingServices.Marshal(new DocumentDB(fileTransferServer), PELDEBEX_Language.UPYHCT44, typeof(IDocumentDB));
      RemotingServices.Marshal(new DocumentTypeDB(), PELDEBEX_Language.UPYHCT44, typeof(IDocumentTypeDB));

      var contactMetaService = applicationContext.GetObject<IContactMetaService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(new ContactMetaDB(contactMetaService), PELDEBEX_Language.UPYHCT44, typeof(IContactMetaDB));

      RemotingServices.Marshal(
        new CompanyMetaDB(applicationContext.GetObject<ICompanyMetaService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ICompanyMetaDB));

      var projectMetaService = applicationContext.GetObject<IProjectMetaService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(new ProjectMetaDB(projectMetaService), PELDEBEX_Language.UPYHCT44, typeof(IProjectMetaDB));

      var opportunityMetaService = applicationContext.GetObject<IOpportunityMetaService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(new OpportunityMetaDB(opportunityMetaService), PELDEBEX_Language.UPYHCT44,
        typeof(IOpportunityMetaDB));

      var taskMetaService = applicationContext.GetObject<ITaskMetaService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(new TaskMetaDB(taskMetaService), PELDEBEX_Language.UPYHCT44, typeof(ITaskMetaDB));
      RemotingServices.Marshal(
        new ServerSettingDB(applicationContext.GetObject<IPermissionService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IServerSettingDB));
      RemotingServices.Marshal(
        new AudioVisualServerDB((IConfigurationManager)applicationContext.GetObject(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IAudioVisualServerDB));


      RemotingConfiguration.RegisterWellKnownServiceType(typeof(UserSettingDB),
        PELDEBEX_Language.UPYHCT44, WellKnownObjectMode.Singleton);

      RemotingServices.Marshal(new OpportunityTypeDB(
          applicationContext.GetObject<IOpportunityTypeService>(PELDEBEX_Language.UPYHCT44)), PELDEBEX_Language.UPYHCT44,
        typeof(IOpportunityTypeDB));

      RemotingServices.Marshal(
        new OpportunityStageDB(applicationContext.GetObject<IOpportunityStageService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IOpportunityStageDB));

      RemotingServices.Marshal(
        new PhoneStageDB(applicationContext.GetObject<IPhoneStageService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IPhoneStageDB));

      RemotingServices.Marshal(
        new TaskTemplateDB(applicationContext.GetObject<ITaskTemplateService>()),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITaskTemplateDB));
      RemotingServices.Marshal(
        new TaskTemplateListDB(applicationContext.GetObject<ITaskTemplateListService>()),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITaskTemplateListDB));
      RemotingServices.Marshal(
        new TaskTemplateListBuildDB(applicationContext.GetObject<ITaskTemplateListBuildService>()),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITaskTemplateListBuildDB));

      accountService = applicationContext.GetObject<IAccountService>(PELDEBEX_Language.UPYHCT17);
      var accountAggregateService = applicationContext.GetObject<IAccountAggregateService>();
      var wordPressConfigService = applicationContext.GetObject<IWordPressConfigService>();
      var mailServerUtils = new MailServerUtils();
      RemotingServices.Marshal(new AccountDB(accountService, accountAggregateService), PELDEBEX_Language.UPYHCT44,
        typeof(IAccountDB));

      var localAppSettingsDao = applicationContext.GetObject<ILocalAppSettingsDao>();
      RemotingServices.Marshal(
        new EmailAccountDB(applicationContext.GetObject<IEmailAccountService>(), mailServerUtils), PELDEBEX_Language.UPYHCT44,
        typeof(IEmailAccountDB));

      var googleAccountService = applicationContext.GetObject<IGoogleAccountService>();
      var googleAuthInfoService = applicationContext.GetObject<IGoogleAuthInfoService>();
      var googleAccountInfoService = applicationContext.GetObject<IGoogleAccountInfoService>();

      RemotingServices.Marshal(
        new GoogleAccountDB(googleAccountService,
          googleAuthInfoService, googleAccountInfoService),
        PELDEBEX_Language.UPYHCT44, typeof(IGoogleAccountDB));

      var quickBooksOnlineContactEntityService =
        applicationContext.GetObject<IQuickBooksOnlineContactEntityService>();
      RemotingServices.Marshal(
        new QuickBooksOnlineAccountDB(localAppSettingsDao, quickBooksOnlineContactEntityService),
        PELDEBEX_Language.UPYHCT44, typeof(IQuickBooksOnlineAccountDB));

      RemotingServices.Marshal(new WordPressAccountDB(wordPressConfigService, accountService), PELDEBEX_Language.UPYHCT44,
        typeof(IWordPressAccountDB));
      RemotingServices.Marshal(
        new EmailAccountTemplateDB(applicationContext.GetObject<IEmailAccountTemplateService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IEmailAccountTemplateDB));

      RemotingServices.Marshal(new NoteDB(applicationContext.GetObject<INoteService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(INoteDB));
      RemotingServices.Marshal(
        new NoteSettingsDB(applicationContext.GetObject<INoteSettingsService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(INoteSettingsDB));
      RemotingServices.Marshal(new NoteTypeDB(applicationContext.GetObject<INoteTypeService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(INoteTypeDB));

      opportunityService = applicationContext.GetObject<IOpportunityService>(PELDEBEX_Language.UPYHCT17);
      RemotingServices.Marshal(
        new OpportunityDB(opportunityService),
        PELDEBEX_Language.UPYHCT44, typeof(IOpportunityDB));


      taskService = applicationContext.GetObject<ITaskService>(PELDEBEX_Language.UPYHCT17);
      RemotingServices.Marshal(
        new TaskDB(taskService),
        PELDEBEX_Language.UPYHCT44, typeof(ITaskDB));
      RemotingServices.Marshal(
        new TaskStatusDB(applicationContext.GetObject<ITaskStatusService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(ITaskStatusDB));
      RemotingServices.Marshal(
        new TaskPriorityDB(applicationContext.GetObject<ITaskPriorityService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITaskPriorityDB));
      RemotingServices.Marshal(
        new TaskTypeDB(applicationContext.GetObject<ITaskTypeService>(PELDEBEX_Language.UPYHCT44)), PELDEBEX_Language.UPYHCT44,
        typeof(ITaskTypeDB));

      var taskToContactService = applicationContext.GetObject<ITaskToContactService>();
      var taskToCompanyService = applicationContext.GetObject<ITaskToCompanyService>();


      RemotingServices.Marshal(new ProjectDB(applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IProjectService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IProjectDB));
      RemotingServices.Marshal(
        new ProjectAutoItemDB(applicationContext.GetObject<IProjectAutoItemService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IProjectAutoItemDB));


      RemotingServices.Marshal(new CalendarCategoryDB(),
        PELDEBEX_Language.UPYHCT44, typeof(ICalendarCategoryDB));


      RemotingServices.Marshal(new FileTransferServer(),
        PELDEBEX_Language.UPYHCT44, typeof(IFileTransferServer));

      RemotingServices.Marshal(new BandwidthTest.BandwidthTest(), PELDEBEX_Language.UPYHCT44, typeof(IBandwidthTest));

      RemotingServices.Marshal(
        new GatheringDB(applicationContext.GetObject<IGatheringService>(PELDEBEX_Language.UPYHCT44), asyncRequestCache),
        PELDEBEX_Language.UPYHCT44, typeof(IGatheringDB));
      RemotingServices.Marshal(
        new RosterDB(applicationContext.GetObject<IRosterService>(PELDEBEX_Language.UPYHCT44), asyncRequestCache),
        PELDEBEX_Language.UPYHCT44, typeof(IRosterDB));

      var invoiceBaseService = applicationContext.GetObject<IInvoiceBaseService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(
        new InvoiceBaseDB(invoiceBaseService, asyncRequestCache),
        PELDEBEX_Language.UPYHCT44, typeof(IInvoiceBaseDB));
      RemotingServices.Marshal(
        new InvoiceProductDB(applicationContext.GetObject<IInvoiceProductService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceProductDB));
      RemotingServices.Marshal(
        new InvoiceStatusDB(applicationContext.GetObject<IInvoiceStatusService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceStatusDB));
      RemotingServices.Marshal(new TaxDB(applicationContext.GetObject<ITaxService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(ITaxDB));
      RemotingServices.Marshal(
        new InvoiceDiscountDB(applicationContext.GetObject<IInvoiceDiscountService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IInvoiceDiscountDB));
      RemotingServices.Marshal(
        new CurrencyDB(applicationContext.GetObject<ICurrencyService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(ICurrencyDB));
      RemotingServices.Marshal(
        new InvoiceTermDB(applicationContext.GetObject<IInvoiceTermService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceTermDB));
      RemotingServices.Marshal(
        new InvoiceTemplateDB(applicationContext.GetObject<IInvoiceTemplateService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceTemplateDB));
      RemotingServices.Marshal(
        new InvoiceNumberDB(applicationContext.GetObject<IInvoiceNumberService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IInvoiceNumberDB));
      RemotingServices.Marshal(
        new InvoicePaymentMethodDB(
          applicationContext.GetObject<IInvoicePaymentMethodService>(PELDEBEX_Language.UPYHCT44)), PELDEBEX_Language.UPYHCT44,
        typeof(IInvoicePaymentMethodDB));

      RemotingServices.Marshal(
        new InfoFloInvoiceDB(applicationContext.GetObject<IInfoFloInvoiceService>(), serverSharedSettings),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInfoFloInvoiceDB));
      RemotingServices.Marshal(
        new InvoiceCompanyDB(applicationContext.GetObject<IInvoiceCompanyService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceCompanyDB));
      RemotingServices.Marshal(
        new WaybillDB(applicationContext.GetObject<IWaybillService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IWaybillDB));
      RemotingServices.Marshal(
        new WaybillStatusDB(applicationContext.GetObject<IWaybillStatusService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IWaybillStatusDB));
      RemotingServices.Marshal(
        new WaybillServiceTypeDB(
          applicationContext.GetObject<IWaybillServiceTypeService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IWaybillServiceTypeDB));
      RemotingServices.Marshal(
        new WaybillPackageTypeDB(
          applicationContext.GetObject<IWaybillPackageTypeService>(PELDEBEX_Language.UPYHCT44)), PELDEBEX_Language.UPYHCT44,
        typeof(IWaybillPackageTypeDB));
      RemotingServices.Marshal(
        new WaybillDiscountDB(applicationContext.GetObject<IWaybillDiscountService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IWaybillDiscountDB));

      RemotingServices.Marshal(new TicketDB(applicationContext.GetObject<ITicketService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITicketDB));
      RemotingServices.Marshal(
        new TicketStatusDB(applicationContext.GetObject<ITicketStatusService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITicketStatusDB));
      RemotingServices.Marshal(
        new TicketCategoryDB(applicationContext.GetObject<ITicketCategoryService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITicketCategoryDB));
      RemotingServices.Marshal(new TicketReplyDB(applicationContext.GetObject<ITicketReplyService>()),
        PELDEBEX_Language.UPYHCT44,
        typeof(ITicketReplyDB));

      RemotingServices.Marshal(new CustomReportDB(asyncRequestCache, serverSharedSettings), PELDEBEX_Language.UPYHCT44,
        typeof(ICustomReportDB));

      var categoryService1 = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.ICategoryService>();
      var phoneNumberService = applicationContext.GetObject<IPhoneNumberService>();
      var postAddressService = applicationContext.GetObject<IPostAddressService>();
      RemotingServices.Marshal(
        new CustomReport1DB(asyncRequestCache, categoryService1, contactMetaService, contactService, entityRelationService, phoneNumberService,
          postAddressService), PELDEBEX_Language.UPYHCT44, typeof(ICustomReport1DB));

      var projectService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.IProjectService>();
      var companyService = applicationContext.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>();
      RemotingServices.Marshal(
        new CustomReport2DB(asyncRequestCache, projectService, projectMetaService, contactService,
          entityRelationService, companyService, contactMetaService, postAddressService),
        PELDEBEX_Language.UPYHCT44, typeof(ICustomReport2DB));

      var reportingHelperService = applicationContext.GetObject<IReportingHelperService>();
      var userService = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IUserService>();
      RemotingServices.Marshal(
        new ProjectReportDB(asyncRequestCache, projectService, projectMetaService, contactService,
          entityRelationService, reportingHelperService, userService), PELDEBEX_Language.UPYHCT44,
        typeof(IProjectReportDB));
      RemotingServices.Marshal(
        new ContactReportDB(asyncRequestCache, contactService, entityRelationService,
          contactMetaService, userService, reportingHelperService, serverSharedSettings), PELDEBEX_Language.UPYHCT44,
        typeof(IContactReportDB));

      RemotingServices.Marshal(
        new QuickBooksSyncDB(applicationContext
          .GetObject<IQuickBooksSyncControlService>()), PELDEBEX_Language.UPYHCT44, typeof(IQuickBooksSyncDB));

      var syncAccountEventTriggerService =
        applicationContext.GetObject<ISyncAccountEventTriggerService>();
      var syncAccountProgressServiceFactory =
        applicationContext.GetObject<ISyncAccountProgressServiceFactory>();
      RemotingServices.Marshal(
        new AccountSyncDB(syncAccountEventTriggerService, syncAccountProgressServiceFactory),
        PELDEBEX_Language.UPYHCT44,
        typeof(IAccountSyncDB));


      RemotingServices.Marshal(
        new OutlookCalendarHeaderPairDB(
          applicationContext.GetObject<IOutlookCalendarHeaderPairService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IOutlookCalendarHeaderPairDB));
      RemotingServices.Marshal(
        new OutlookCategoryHeaderPairDB(
          applicationContext.GetObject<IOutlookCategoryHeaderPairService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookCategoryHeaderPairDB));
      var outlookContactHeaderPairService =
        applicationContext.GetObject<IOutlookContactHeaderPairService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(
        new OutlookContactHeaderPairDB(outlookContactHeaderPairService), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookContactHeaderPairDB));
      RemotingServices.Marshal(
        new OutlookEmailHeaderPairDB(
          applicationContext.GetObject<IOutlookEmailHeaderPairService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookEmailHeaderPairDB));

      RemotingServices.Marshal(
        new OutlookCalendarExclusionDB(
          applicationContext.GetObject<IOutlookCalendarExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookCalendarExclusionDB));
      RemotingServices.Marshal(
        new OutlookCalendarOutlookExclusionDB(
          applicationContext.GetObject<IOutlookCalendarOutlookExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookCalendarOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookCategoryExclusionDB(
          applicationContext.GetObject<IOutlookCategoryExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookCategoryExclusionDB));
      RemotingServices.Marshal(
        new OutlookCategoryOutlookExclusionDB(
          applicationContext.GetObject<IOutlookCategoryOutlookExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookCategoryOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookContactExclusionDB(
          applicationContext.GetObject<IOutlookContactExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookContactExclusionDB));
      RemotingServices.Marshal(
        new OutlookContactOutlookExclusionDB(
          applicationContext.GetObject<IOutlookContactOutlookExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookContactOutlookExclusionDB));

      RemotingServices.Marshal(
        new OutlookEmailExclusionDB(
          applicationContext.GetObject<IOutlookEmailExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookEmailExclusionDB));
      RemotingServices.Marshal(
        new OutlookEmailOutlookExclusionDB(
          applicationContext.GetObject<IOutlookEmailOutlookExclusionService>()), PELDEBEX_Language.UPYHCT44,
        typeof(IOutlookEmailOutlookExclusionDB));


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

      var sharingMonitorService = applicationContext.GetObject<ISharingMonitorService>();

      var contactSyncHeaderService = applicationContext.GetObject<IContactSyncHeaderService>(PELDEBEX_Language.UPYHCT44);
      var quickBooksHeaderPairRepositoryService =
        applicationContext.GetObject<IQuickBooksContactHeaderPairRepositoryService>(PELDEBEX_Language.UPYHCT44);
      var quickBooksEntityMetaRepositoryService =
        applicationContext.GetObject<IQuickBooksContactHeaderPairRepositoryService>(PELDEBEX_Language.UPYHCT44);
      var contactService2 = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.IContactService>();
      var contactToCompanyDateRangeService = applicationContext.GetObject<IContactToCompanyDateRangeService>();


      RemotingServices.Marshal(
        new ContactDB(entityRelationService, asyncRequestCache, contactService2,
          contactService,
          taskToContactService, opportunityToContactService,
          invoiceToContactService, waybillToContactService,
          ticketToContactService, noteToContactService,
          phoneToContactService, sharingMonitorService,
          contactSyncHeaderService, outlookContactHeaderPairService,
          quickBooksHeaderPairRepositoryService, quickBooksEntityMetaRepositoryService, contactToCompanyDateRangeService), PELDEBEX_Language.UPYHCT44,
        typeof(IContactDB));

      var companyService2 = applicationContext.GetObject<PELDEBEX.ServerCluster.Client.ICompanyService>();

      RemotingServices.Marshal(
        new CompanyDB(entityRelationService, asyncRequestCache, companyService2,
          taskToCompanyService, opportunityToCompanyService,
          invoiceToCompanyService, waybillToCompanyService,
          ticketToCompanyService, noteToCompanyService,
          phoneToCompanyService, sharingMonitorService, contactToCompanyDateRangeService), PELDEBEX_Language.UPYHCT44,
        typeof(ICompanyDB));


      RemotingServices.Marshal(new ContactToCompanyDateRangeDB(contactToCompanyDateRangeService), PELDEBEX_Language.UPYHCT44,
        typeof(IContactToCompanyDateRangeDB));

      RemotingServices.Marshal(
        new RelationDB(
          applicationContext.GetObject<IRelationService>(PELDEBEX_Language.UPYHCT44)), PELDEBEX_Language.UPYHCT44,
        typeof(IRelationDB));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(FormConfigDB),
        PELDEBEX_Language.UPYHCT44, WellKnownObjectMode.Singleton);

      savedSearchService = applicationContext.GetObject<ISavedSearchService>(PELDEBEX_Language.UPYHCT44);
      RemotingServices.Marshal(new SavedSearchDB(savedSearchService), PELDEBEX_Language.UPYHCT44, typeof(ISavedSearchDB));

      RemotingServices.Marshal(
        new UserSMSNumberDB(applicationContext.GetObject<IUserSMSNumberService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44, typeof(IUserSMSNumberDB));

      smsMainService = applicationContext.GetObject<ISMSMainService>(PELDEBEX_Language.UPYHCT44);
      var smsMainRelationService = applicationContext.GetObject<ISMSMainRelationService>();
      RemotingServices.Marshal(new SMSMainDB(smsMainService, smsMainRelationService), PELDEBEX_Language.UPYHCT44,
        typeof(ISMSMainDB));

      var smsDetailService = applicationContext.GetObject<ISMSDetailService>(PELDEBEX_Language.UPYHCT44);
      var sMSMessageSendService = applicationContext.GetObject<ISMSMessageSendService>();
      RemotingServices.Marshal(new SMSDetailDB(smsDetailService, sMSMessageSendService), PELDEBEX_Language.UPYHCT44,
        typeof(ISMSDetailDB));

      RemotingServices.Marshal(
        new SMSTemplateDB(applicationContext.GetObject<IMessageTemplateService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(ISMSTemplateDB));

      RemotingServices.Marshal(
        new UserGroupDB(applicationContext.GetObject<PELDEBEX.ServerCluster.Permission.IUserGroupService>(PELDEBEX_Language.UPYHCT44)),
        PELDEBEX_Language.UPYHCT44,
        typeof(IUserGroupDB));

      RemotingServices.Marshal(
        new TaskReportDB(asyncRequestCache, contactService, taskToContactService, taskMetaService,
          userService, taskService, reportingHelperService), PELDEBEX_Language.UPYHCT44, typeof(ITaskReportDB));

      RemotingServices.Marshal(
        new InvoiceReportDB(asyncRequestCache, contactService, invoiceToContactService,
          userService, invoiceBaseService, reportingHelperService), PELDEBEX_Language.UPYHCT44,
        typeof(IInvoiceReportDB));

      var entityRelationService1 = applicationContext.GetObject<PELDEBEX.ServerCluster.Relation.IEntityRelationService>();
      RemotingServices.Marshal(
        new OpportunityReportDB(asyncRequestCache, opportunityService, contactService, projectService,
          entityRelationService1, opportunityMetaService, contactMetaService, projectMetaService,
          reportingHelperService), PELDEBEX_Language.UPYHCT44, typeof(IOpportunityReportDB));

      RemotingServices.Marshal(new LocalSettingDB(localAppSettingsDao), PELDEBEX_Language.UPYHCT44,
        typeof(ILocalSettingDB));

      RemotingServices.Marshal(
        new Microsoft365AuthDB(applicationContext.GetObject<IMicrosoft365AuthService>()),
        PELDEBEX_Language.UPYHCT44, typeof(IMicrosoft365AuthDB));

      var microsoft365AccountService = applicationContext.GetObject<IMicrosoft365AccountService>();
      var microsoft365AccountInfoService = applicationContext.GetObject<IMicrosoft365AccountInfoService>();
      RemotingServices.Marshal(
        new Microsoft365AccountDB(microsoft365AccountService, microsoft365AccountInfoService),
        PELDEBEX_Language.UPYHCT44, typeof(IMicrosoft365AccountDB));
    }

    private void RemoteServerObjects() {
      var localAppSettingsDao = applicationContext.GetObject<ILocalAppSettingsDao>();
      RemotingServices.Marshal(
        new MessageServer(msgQueueFactory, localAppSettingsDao, PELDEBEX.Utils.Common.Constants.ToClientMsmqName), Constants.MsgServerUri,
        typeof(IMessageServer));
      RemotingServices.Marshal(MessageProxy.InstanceOf(PELDEBEX.Utils.Common.Constants.ToMessageServerMsmqName),
        PELDEBEX_Language.UPYHCT44,
        typeof(IMessageProxy));
      RemotingServices.Marshal(new AppLoginService(channelSettings), PELDEBEX_Language.UPYHCT44, typeof(ILoginService));
      RemotingServices.Marshal(fileServerProxy, PELDEBEX_Language.UPYHCT44, typeof(IFileTransferServer));
      RemotingServices.Marshal(
        new FileServerProxy(emailGatewayFileTransferServer),
        PELDEBEX_Language.UPYHCT44, typeof(IFileTransferServer));

      RemotingConfiguration.RegisterWellKnownServiceType(typeof(PELDEBEX.ServerCluster.Application.Catalog.CatalogStore), PELDEBEX_Language.UPYHCT44, WellKnownObjectMode.Singleton);

      var bufferedEventTarget = applicationContext.GetObject<IBufferedEventTarget>(PELDEBEX_Language.UPYHCT44);
      var bufferedEventSource1 = applicationContext.GetObject<IBufferedEventSource>(PELDEBEX_Language.UPYHCT17);

      var buffedEventSourceList = new List<IBufferedEventSource> { bufferedEventSource1 };
      var buffedEventMonitor = new BufferedEventMonitor(PELDEBEX_Language.UPYHCT44, bufferedEventTarget, buffedEventSourceList);
      buffedEventMonitor.Start();

      var bufferedEventMonitor2 = applicationContext.GetObject<IBufferedEventMonitor>(PELDEBEX_Language.UPYHCT44);

      bufferedEventMonitor2.Start();

      var bufferedEventMonitor3 = applicationContext.GetObject<IBufferedEventMonitor>(PELDEBEX_Language.UPYHCT44);
      bufferedEventMonitor3.Start();

      var bufferedEventMonitor4 =
        applicationContext.GetObject<IBufferedEventMonitor>(PELDEBEX_Language.UPYHCT44);
      bufferedEventMonitor4.Start();
    }

    private void RemoteDBObjects() {
      EncryptedClientChannel.RegisterEncryptedTcpChannel(PELDEBEX_Language.UPYHCT44, 60000, 600000);
      EncryptedServerChannel.RegisterEncryptedTcpChannel(PELDEBEX_Language.UPYHCT44, 24124);

      RemotingServices.Marshal(new OfflineSyncService(), PELDEBEX_Language.UPYHCT44, typeof(OfflineSyncService));
      RemotingServices.Marshal(applicationContext.GetObject<OfflineSyncProcess>(), PELDEBEX_Language.UPYHCT44,
        typeof(IOfflineSyncProcess));

      RemotingServices.Marshal(applicationContext.GetObject<OfflineSyncScheduleDao>(), PELDEBEX_Language.UPYHCT44,
        typeof(IOfflineSyncScheduleDao));
    }


    private void ServicesBroadcast() {
      var localAppSettingsDao =
        (IConfigurationManager)ContextRegistry.GetContext().GetObject(PELDEBEX_Language.UPYHCT44);
      availableBroadcast = new AvailableBroadcast(localAppSettingsDao.ApplicationServerDB.Config);
      availableBroadcast.Start();
    }

    private void StopEmailServer() {
      availableBroadcast.Stop();
    }


    private void StartTaskReminder() {
      CalendarReminderManager.InstanceOf(accountService).Start();
      taskReminderManager = new TaskReminderManager(taskService, accountService);
      taskReminderManager.Start();
      opportunityReminderManager = new OpportunityReminderManager(opportunityService, accountService);
      opportunityReminderManager.Start();
    }

    private void StopTaskReminder() {
      CalendarReminderManager.InstanceOf(accountService).Stop();
      taskReminderManager.Stop();
      opportunityReminderManager.Stop();
    }

    private void AutoCleanTemp() {
      var autoCleanTemp = new AutoCleanTemp();
      autoCleanTemp.Start();
    }
  }
}
