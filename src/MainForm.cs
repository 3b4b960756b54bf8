/*
 * A WinForms window that shows an IMainViewModel for checking, repairing, backing up and restoring
 * a database. The constructor builds the controls and then wires them to the view model: check
 * boxes, text, the log and Enabled states are data-bound, and each button runs a view-model
 * command. Use follows a fixed order. Until IsUdlAccepted turns true, all three tabs stay disabled
 * and the backup-database lookup has no data. The Auftrag editor is attached only when
 * IsBackupDatabaseAccepted turns true.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraSplashScreen;
using VELVORA.Core.Commands;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Forms.Editors;
using VELVORA.Core.Forms.Extensions;
using VELVORA.Core.Forms.Initializer;
using VELVORA.Core.Forms.Views;
using VELVORA.GEObüro.Editors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VELVORA.DBAdmin
{
    /// <summary>
    /// Because the form implements ITrigger&lt;object&gt;, it can be handed out as a trigger whose
    /// Execute closes it.
    /// </summary>
    public class MainForm : XtraForm, ITrigger<object>
    {
        private IContainer components;
        private LayoutControl layoutControl1;
        private CheckEdit checkEditFk;
        private SimpleButton buttonClose;
        private SimpleButton buttonPrüfen;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlItem layoutControlItem1;
        private SimpleButton buttonEmail;
        private CheckEdit checkEditUk;
        private CheckEdit checkEditFt;
        private CheckEdit checkEditFs;
        private SimpleButton buttonFsRepair;
        private SimpleButton buttonUkDetails;
        private SimpleButton buttonFkDetails;
        private SimpleButton buttonFtRepair;
        private SimpleButton buttonAnonBackup;
        private SimpleButton buttonBackupErstellen;
        private SimpleButton buttonPwWiederherstellen;
        private LayoutControlItem layoutControlItem14;
        private LayoutControlItem layoutControlItem15;
        private LayoutControlItem layoutControlItem16;
        private SimpleButton buttonKomprimieren;
        private LayoutControlItem layoutControlItem17;
        /// <summary>
        /// Built with WaitForm1 as its wait form. AssignCommandToSplashscreen shows and closes that
        /// same form type.
        /// </summary>
        private SplashScreenManager splashScreenManager1;
        /// <summary>
        /// Holds the UDL path. Its two editor buttons are given the chooser and accept commands in
        /// AddCommands.
        /// </summary>
        private ButtonEdit buttonEdit1;
        private LayoutControlItem layoutControlItem18;
        private TabbedControlGroup tabbedControlGroup1;
        private LayoutControlGroup layoutControlGroupAdministration;
        private LayoutControlGroup layoutControlGroupRepair;
        private LayoutControlGroup layoutControlGroup5;
        private LayoutControlItem layoutControlItem4;
        private LayoutControlItem layoutControlItem5;
        private LayoutControlItem layoutControlItem6;
        private LayoutControlItem layoutControlItem10;
        private LayoutControlItem layoutControlItem11;
        private LayoutControlGroup layoutControlGroup6;
        private LayoutControlItem layoutControlItem7;
        private LayoutControlItem layoutControlItem8;
        private LayoutControlItem layoutControlItem9;
        private LayoutControlItem layoutControlItem12;
        private LayoutControlGroup layoutControlGroupRestore;
        private SimpleButton simpleButtonRestore;
        /// <summary>
        /// The designer sets TabellenName to "GBAuftrag", which is the same key
        /// LoadAufträgeIntoLookupEdit uses to fetch the configurator.
        /// </summary>
        private EditorWrapperControl editorWrapperControlAuftrag;
        private LayoutControlItem layoutControlItemAuftrag;
        private LayoutControlItem layoutControlItem19;
        private LookUpEdit lookUpEditDatenbanken;
        private LayoutControlItem layoutControlItem3;
        private MemoEdit memoEditRestoreLog;
        private LayoutControlItem layoutControlItem13;
        private SimpleButton simpleButtonClearLog;
        private LayoutControlItem layoutControlItem20;
        private EmptySpaceItem emptySpaceItem1;
        private EmptySpaceItem emptySpaceItem2;
        private EmptySpaceItem emptySpaceItem3;
        private SimpleButton simpleButtonShowConnections;
        private LayoutControlItem layoutControlItem21;
        private SimpleButton simpleButtonRestoreDatabase;
        private LayoutControlGroup layoutControlGroup3;
        private LayoutControlItem layoutControlItem22;
        private LayoutControlGroup layoutControlGroup4;
        private SimpleButton buttonTestumgebungErstellen;
        private LayoutControlItem layoutControlItem23;
        private LayoutControlGroup layoutControlGroup7;

        public MainForm(IMainViewModel viewModel, Lazy<WrapperControlEditorAttacher> wrapperControlEditorAttacher)
        {
            // The controls must exist before the binding and subscription steps below touch them.
            InitializeComponent();
            // The static wait view gets this form as its parent before any command can run.
            WaitView.ParentForm = this;
            BindControls(viewModel);
            // Only subscribes a handler here. The lookup is filled later, when the view model
            // reports that the UDL was accepted.
            LoadDatenbankenIntoLookupEdit(viewModel);
            LoadAufträgeIntoLookupEdit(viewModel, wrapperControlEditorAttacher);
            BindToEnabled(viewModel);
            AddCommands(viewModel);
        }

        private void BindControls(IMainViewModel viewModel)
        {
            // Binds the four failure flags to check boxes that the designer makes read-only, so
            // they only display results.
            checkEditFk.BindCheckedPoco(viewModel, nameof(viewModel.IsForeignKeysFailed));
            checkEditUk.BindCheckedPoco(viewModel, nameof(viewModel.IsUniqueKeysFailed));
            checkEditFs.BindCheckedPoco(viewModel, nameof(viewModel.IsFileStreamFailed));
            checkEditFt.BindCheckedPoco(viewModel, nameof(viewModel.IsFullTextIndexFailed));
            
            // Binds the UDL path text to the view model, so the chooser command and manual typing
            // both end up in UdlPath.
            buttonEdit1.DataBindings.Add(nameof(buttonEdit1.Text), viewModel, nameof(viewModel.UdlPath));
            memoEditRestoreLog.DataBindings.Add(nameof(memoEditRestoreLog.Text), viewModel, nameof(viewModel.LogMessage));
        }

        private void LoadDatenbankenIntoLookupEdit(IMainViewModel viewModel)
        {
            viewModel.PropertyChanged += (sender, args) =>
            {
                // Acts only on an IsUdlAccepted notification whose value is now true. A
                // notification with false changes nothing.
                if (args.PropertyName == nameof(viewModel.IsUdlAccepted) && viewModel.IsUdlAccepted)
                {
                    // The data source is set before the Text binding, so the bound BackupDatenbank
                    // value can be matched against the loaded entries.
                    lookUpEditDatenbanken.Properties.DataSource = viewModel.Datenbanken;
                    lookUpEditDatenbanken.DataBindings.Add(nameof(lookUpEditDatenbanken.Text), viewModel, nameof(viewModel.BackupDatenbank));
                }
            };
        }

        private void LoadAufträgeIntoLookupEdit(IMainViewModel viewModel, Lazy<WrapperControlEditorAttacher> wrapperControlEditorAttacher)
        {
            viewModel.PropertyChanged += (sender, args) =>
            {
                // Acts only when the backup database has just been accepted. The Lazy attacher is
                // created on first use here, not when the form opens.
                if (args.PropertyName == nameof(viewModel.IsBackupDatabaseAccepted) && viewModel.IsBackupDatabaseAccepted)
                {
                    // The configurator is changed before AttachEditor runs, then data is loaded,
                    // and only after that is the editor bound. The binding therefore meets an
                    // editor that is already configured and filled.
                    wrapperControlEditorAttacher.Value.RepositoryAdapter.GetConfigurator("GBAuftrag").IdVisible = true;
                    wrapperControlEditorAttacher.Value.AttachEditor(editorWrapperControlAuftrag);
                    wrapperControlEditorAttacher.Value.RepositoryAdapter.LoadData();
                    // Formatting is enabled and the mode is OnPropertyChanged, so every selection
                    // reaches AuftragId at once instead of waiting for validation.
                    editorWrapperControlAuftrag.Edit.DataBindings.Add(nameof(editorWrapperControlAuftrag.Edit.EditValue), viewModel, nameof(viewModel.AuftragId), true, DataSourceUpdateMode.OnPropertyChanged);
                }
            };
        }

        private void BindToEnabled(IMainViewModel viewModel)
        {
            // Each box is enabled only while its failure flag is true. For example, with
            // IsUniqueKeysFailed false the unique-key box is both unchecked and greyed out.
            checkEditUk.DataBindings.Add(nameof(checkEditUk.Enabled), viewModel, nameof(viewModel.IsUniqueKeysFailed));
            checkEditFs.DataBindings.Add(nameof(checkEditFs.Enabled), viewModel, nameof(viewModel.IsFileStreamFailed));
            checkEditFt.DataBindings.Add(nameof(checkEditFt.Enabled), viewModel, nameof(viewModel.IsFullTextIndexFailed));
            checkEditFk.DataBindings.Add(nameof(checkEditFk.Enabled), viewModel, nameof(viewModel.IsForeignKeysFailed));

            // The Repair, Restore and Administration tabs all follow IsUdlAccepted, so nothing in
            // them can be used before a connection is accepted.
            layoutControlGroupRepair.DataBindings.Add(nameof(layoutControlGroupRepair.Enabled), viewModel, nameof(viewModel.IsUdlAccepted));
            layoutControlGroupRestore.DataBindings.Add(nameof(layoutControlGroupRestore.Enabled), viewModel, nameof(viewModel.IsUdlAccepted));
            layoutControlGroupAdministration.DataBindings.Add(nameof(layoutControlGroupAdministration.Enabled), viewModel, nameof(viewModel.IsUdlAccepted));
            // Locks the path editor once the UDL is accepted. The next line does the same for the
            // database choice once the backup database is accepted.
            buttonEdit1.DataBindings.Add(nameof(buttonEdit1.Enabled), viewModel, nameof(viewModel.IsUdlNotAccepted));
            lookUpEditDatenbanken.DataBindings.Add(nameof(lookUpEditDatenbanken.Enabled), viewModel, nameof(viewModel.IsBackupDatabaseNotAccepted));
        }

        private void AddCommands(IMainViewModel viewModel)
        {
            // The ellipsis and OK kinds match the two editor buttons the designer adds to
            // buttonEdit1, where the first uses the default kind.
            buttonEdit1.AddCommand(viewModel.UdlChooserCommand, DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis);
            buttonEdit1.AddCommand(viewModel.AcceptUdlCommand, DevExpress.XtraEditors.Controls.ButtonPredefines.OK);
            buttonPrüfen.AddCommand(viewModel.VerifyCommand);
            buttonFkDetails.AddCommand(viewModel.FkDetailsCommand);
            buttonUkDetails.AddCommand(viewModel.UkDetailsCommand);
            buttonEmail.AddCommand(viewModel.EmailCommand);
            buttonFsRepair.AddCommand(viewModel.RepairFsCommand);
            buttonFtRepair.AddCommand(viewModel.RepairFtCommand);
            buttonBackupErstellen.AddCommand(viewModel.MakeBackupCommand);
            // Only MakeBackupCommand shows the wait form. The other commands run without it.
            AssignCommandToSplashscreen(viewModel.MakeBackupCommand);
            buttonAnonBackup.AddCommand(viewModel.MakeAnonymousBackupCommand);
            buttonPwWiederherstellen.AddCommand(viewModel.RestorePwCommand);
            buttonKomprimieren.AddCommand(viewModel.DecompressDocumentsCommand);
            buttonClose.AddCommand(viewModel.AbrechenCommand);
            simpleButtonRestore.AddCommand(viewModel.RestoreAuftragCommand);
            // The OK kind matches the second button the designer adds next to the combo button on
            // the lookup.
            lookUpEditDatenbanken.AddCommand(viewModel.AcceptBackupDatabaseCommand, DevExpress.XtraEditors.Controls.ButtonPredefines.OK);
            simpleButtonClearLog.AddCommand(viewModel.ClearLogCommand);
            simpleButtonShowConnections.AddCommand(viewModel.ShowConnectionsCommand);
            simpleButtonRestoreDatabase.AddCommand(viewModel.RestoreDatabaseCommand);
            buttonTestumgebungErstellen.AddCommand(viewModel.ErstelleTestumgebungCommand);
        }

        private void AssignCommandToSplashscreen(DefaultCommand command)
        {
            // Both handlers use the static SplashScreenManager API and ignore the event arguments.
            // The wait form is shown when the command starts and closed when it has finished.
            command.Executing        += (_, __) => SplashScreenManager.ShowForm(typeof(WaitForm1));
            command.Executed         +=  (_, __) => SplashScreenManager.CloseForm();
        }

        /// <summary>
        /// Ignores args. Any call closes the window.
        /// </summary>
        public void Execute(params object[] args)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose. base.Dispose then disposes
            // the child controls, including layoutControl1.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every layout item and editor Properties object is wrapped in BeginInit/EndInit, and
        /// layout is suspended, so the layout is computed once at the end and not after each
        /// setting. The tabbed group holds Repair, Administration and Restore, with Repair selected
        /// at start. The form has a fixed border, cannot be maximized and sizes itself to its
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(MainForm));
            layoutControl1 = new LayoutControl();
            buttonTestumgebungErstellen = new SimpleButton();
            simpleButtonShowConnections = new SimpleButton();
            simpleButtonClearLog = new SimpleButton();
            memoEditRestoreLog = new MemoEdit();
            lookUpEditDatenbanken = new LookUpEdit();
            simpleButtonRestore = new SimpleButton();
            editorWrapperControlAuftrag = new EditorWrapperControl();
            buttonEdit1 = new ButtonEdit();
            buttonKomprimieren = new SimpleButton();
            buttonAnonBackup = new SimpleButton();
            buttonBackupErstellen = new SimpleButton();
            buttonPwWiederherstellen = new SimpleButton();
            buttonFtRepair = new SimpleButton();
            buttonUkDetails = new SimpleButton();
            buttonFkDetails = new SimpleButton();
            buttonEmail = new SimpleButton();
            checkEditUk = new CheckEdit();
            checkEditFk = new CheckEdit();
            buttonClose = new SimpleButton();
            buttonPrüfen = new SimpleButton();
            checkEditFt = new CheckEdit();
            checkEditFs = new CheckEdit();
            buttonFsRepair = new SimpleButton();
            simpleButtonRestoreDatabase = new SimpleButton();
            layoutControlGroup1 = new LayoutControlGroup();
            layoutControlGroup2 = new LayoutControlGroup();
            layoutControlItem18 = new LayoutControlItem();
            layoutControlItem2 = new LayoutControlItem();
            tabbedControlGroup1 = new TabbedControlGroup();
            layoutControlGroupRepair = new LayoutControlGroup();
            layoutControlGroup5 = new LayoutControlGroup();
            layoutControlItem4 = new LayoutControlItem();
            layoutControlItem5 = new LayoutControlItem();
            layoutControlItem6 = new LayoutControlItem();
            layoutControlItem10 = new LayoutControlItem();
            layoutControlItem11 = new LayoutControlItem();
            layoutControlGroup6 = new LayoutControlGroup();
            layoutControlItem7 = new LayoutControlItem();
            layoutControlItem8 = new LayoutControlItem();
            layoutControlItem9 = new LayoutControlItem();
            layoutControlItem12 = new LayoutControlItem();
            layoutControlItem1 = new LayoutControlItem();
            layoutControlGroupAdministration = new LayoutControlGroup();
            layoutControlGroup3 = new LayoutControlGroup();
            layoutControlItem22 = new LayoutControlItem();
            layoutControlItem16 = new LayoutControlItem();
            layoutControlItem15 = new LayoutControlItem();
            layoutControlItem23 = new LayoutControlItem();
            layoutControlGroup4 = new LayoutControlGroup();
            layoutControlItem14 = new LayoutControlItem();
            layoutControlItem21 = new LayoutControlItem();
            layoutControlItem17 = new LayoutControlItem();
            layoutControlGroupRestore = new LayoutControlGroup();
            layoutControlItemAuftrag = new LayoutControlItem();
            layoutControlItem19 = new LayoutControlItem();
            layoutControlItem3 = new LayoutControlItem();
            layoutControlItem13 = new LayoutControlItem();
            layoutControlItem20 = new LayoutControlItem();
            emptySpaceItem1 = new EmptySpaceItem();
            emptySpaceItem2 = new EmptySpaceItem();
            emptySpaceItem3 = new EmptySpaceItem();
            splashScreenManager1 = new SplashScreenManager(this, typeof(WaitForm1), true, true);
            layoutControlGroup7 = new LayoutControlGroup();
            ((ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((ISupportInitialize)memoEditRestoreLog.Properties).BeginInit();
            ((ISupportInitialize)lookUpEditDatenbanken.Properties).BeginInit();
            ((ISupportInitialize)buttonEdit1.Properties).BeginInit();
            ((ISupportInitialize)checkEditUk.Properties).BeginInit();
            ((ISupportInitialize)checkEditFk.Properties).BeginInit();
            ((ISupportInitialize)checkEditFt.Properties).BeginInit();
            ((ISupportInitialize)checkEditFs.Properties).BeginInit();
            ((ISupportInitialize)layoutControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlGroup2).BeginInit();
            ((ISupportInitialize)layoutControlItem18).BeginInit();
            ((ISupportInitialize)layoutControlItem2).BeginInit();
            ((ISupportInitialize)tabbedControlGroup1).BeginInit();
            ((ISupportInitialize)layoutControlGroupRepair).BeginInit();
            ((ISupportInitialize)layoutControlGroup5).BeginInit();
            ((ISupportInitialize)layoutControlItem4).BeginInit();
            ((ISupportInitialize)layoutControlItem5).BeginInit();
            ((ISupportInitialize)layoutControlItem6).BeginInit();
            ((ISupportInitialize)layoutControlItem10).BeginInit();
            ((ISupportInitialize)layoutControlItem11).BeginInit();
            ((ISupportInitialize)layoutControlGroup6).BeginInit();
            ((ISupportInitialize)layoutControlItem7).BeginInit();
            ((ISupportInitialize)layoutControlItem8).BeginInit();
            ((ISupportInitialize)layoutControlItem9).BeginInit();
            ((ISupportInitialize)layoutControlItem12).BeginInit();
            ((ISupportInitialize)layoutControlItem1).BeginInit();
            ((ISupportInitialize)layoutControlGroupAdministration).BeginInit();
            ((ISupportInitialize)layoutControlGroup3).BeginInit();
            ((ISupportInitialize)layoutControlItem22).BeginInit();
            ((ISupportInitialize)layoutControlItem16).BeginInit();
            ((ISupportInitialize)layoutControlItem15).BeginInit();
            ((ISupportInitialize)layoutControlItem23).BeginInit();
            ((ISupportInitialize)layoutControlGroup4).BeginInit();
            ((ISupportInitialize)layoutControlItem14).BeginInit();
            ((ISupportInitialize)layoutControlItem21).BeginInit();
            ((ISupportInitialize)layoutControlItem17).BeginInit();
            ((ISupportInitialize)layoutControlGroupRestore).BeginInit();
            ((ISupportInitialize)layoutControlItemAuftrag).BeginInit();
            ((ISupportInitialize)layoutControlItem19).BeginInit();
            ((ISupportInitialize)layoutControlItem3).BeginInit();
            ((ISupportInitialize)layoutControlItem13).BeginInit();
            ((ISupportInitialize)layoutControlItem20).BeginInit();
            ((ISupportInitialize)emptySpaceItem1).BeginInit();
            ((ISupportInitialize)emptySpaceItem2).BeginInit();
            ((ISupportInitialize)emptySpaceItem3).BeginInit();
            ((ISupportInitialize)layoutControlGroup7).BeginInit();
            SuspendLayout();

            layoutControl1.AllowCustomization = false;
            layoutControl1.AutoSize = true;
            layoutControl1.Controls.Add(buttonTestumgebungErstellen);
            layoutControl1.Controls.Add(simpleButtonShowConnections);
            layoutControl1.Controls.Add(simpleButtonClearLog);
            layoutControl1.Controls.Add(memoEditRestoreLog);
            layoutControl1.Controls.Add(lookUpEditDatenbanken);
            layoutControl1.Controls.Add(simpleButtonRestore);
            layoutControl1.Controls.Add(editorWrapperControlAuftrag);
            layoutControl1.Controls.Add(buttonEdit1);
            layoutControl1.Controls.Add(buttonKomprimieren);
            layoutControl1.Controls.Add(buttonAnonBackup);
            layoutControl1.Controls.Add(buttonBackupErstellen);
            layoutControl1.Controls.Add(buttonPwWiederherstellen);
            layoutControl1.Controls.Add(buttonFtRepair);
            layoutControl1.Controls.Add(buttonUkDetails);
            layoutControl1.Controls.Add(buttonFkDetails);
            layoutControl1.Controls.Add(buttonEmail);
            layoutControl1.Controls.Add(checkEditUk);
            layoutControl1.Controls.Add(checkEditFk);
            layoutControl1.Controls.Add(buttonClose);
            layoutControl1.Controls.Add(buttonPrüfen);
            layoutControl1.Controls.Add(checkEditFt);
            layoutControl1.Controls.Add(checkEditFs);
            layoutControl1.Controls.Add(buttonFsRepair);
            layoutControl1.Controls.Add(simpleButtonRestoreDatabase);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(1288, 284, 650, 400);
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new Size(346, 479);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";

            buttonTestumgebungErstellen.Location = new Point(36, 227);
            buttonTestumgebungErstellen.Name = "buttonTestumgebungErstellen";
            buttonTestumgebungErstellen.Size = new Size(274, 22);
            buttonTestumgebungErstellen.StyleController = layoutControl1;
            buttonTestumgebungErstellen.TabIndex = 29;
            buttonTestumgebungErstellen.Text = "Testumgebung erstellen";

            simpleButtonShowConnections.Location = new Point(36, 324);
            simpleButtonShowConnections.Name = "simpleButtonShowConnections";
            simpleButtonShowConnections.Size = new Size(274, 22);
            simpleButtonShowConnections.StyleController = layoutControl1;
            simpleButtonShowConnections.TabIndex = 28;
            simpleButtonShowConnections.Text = "Datenbankzugriffe anzeigen";

            simpleButtonClearLog.Location = new Point(199, 407);
            simpleButtonClearLog.Name = "simpleButtonClearLog";
            simpleButtonClearLog.Size = new Size(123, 22);
            simpleButtonClearLog.StyleController = layoutControl1;
            simpleButtonClearLog.TabIndex = 24;
            simpleButtonClearLog.Text = "Log löschen";

            memoEditRestoreLog.Location = new Point(24, 226);
            memoEditRestoreLog.Name = "memoEditRestoreLog";
            memoEditRestoreLog.Properties.ReadOnly = true;
            memoEditRestoreLog.Size = new Size(298, 177);
            memoEditRestoreLog.StyleController = layoutControl1;
            memoEditRestoreLog.TabIndex = 23;

            lookUpEditDatenbanken.Location = new Point(130, 116);
            lookUpEditDatenbanken.Name = "lookUpEditDatenbanken";
            lookUpEditDatenbanken.Properties.AcceptEditorTextAsNewValue = DevExpress.Utils.DefaultBoolean.False;
            lookUpEditDatenbanken.Properties.Buttons.AddRange(new EditorButton[]
            {
                new EditorButton(ButtonPredefines.Combo),
                new EditorButton(ButtonPredefines.OK)
            });
            lookUpEditDatenbanken.Properties.ImmediatePopup = true;
            lookUpEditDatenbanken.Properties.NullText = "<Backup DB auswählen>";
            lookUpEditDatenbanken.Properties.ShowFooter = false;
            lookUpEditDatenbanken.Properties.ShowHeader = false;
            lookUpEditDatenbanken.Size = new Size(192, 20);
            lookUpEditDatenbanken.StyleController = layoutControl1;
            lookUpEditDatenbanken.TabIndex = 22;

            simpleButtonRestore.Location = new Point(199, 162);
            simpleButtonRestore.Name = "simpleButtonRestore";
            simpleButtonRestore.Size = new Size(123, 22);
            simpleButtonRestore.StyleController = layoutControl1;
            simpleButtonRestore.TabIndex = 20;
            simpleButtonRestore.Text = "Wiederherstellen";

            editorWrapperControlAuftrag.Location = new Point(130, 140);
            editorWrapperControlAuftrag.Name = "editorWrapperControlAuftrag";
            editorWrapperControlAuftrag.Size = new Size(192, 18);
            editorWrapperControlAuftrag.TabellenName = "GBAuftrag";
            editorWrapperControlAuftrag.TabIndex = 19;

            buttonEdit1.Location = new Point(130, 45);
            buttonEdit1.Name = "buttonEdit1";
            buttonEdit1.Properties.Buttons.AddRange(new EditorButton[]
            {
                new EditorButton(),
                new EditorButton(ButtonPredefines.OK)
            });
            buttonEdit1.Size = new Size(192, 20);
            buttonEdit1.StyleController = layoutControl1;
            buttonEdit1.TabIndex = 17;

            buttonKomprimieren.Location = new Point(36, 395);
            buttonKomprimieren.Name = "buttonKomprimieren";
            buttonKomprimieren.Size = new Size(274, 22);
            buttonKomprimieren.StyleController = layoutControl1;
            buttonKomprimieren.TabIndex = 16;
            buttonKomprimieren.Text = "Zugelassene Dateitypen dekomprimieren";

            buttonAnonBackup.Location = new Point(36, 175);
            buttonAnonBackup.Name = "buttonAnonBackup";
            buttonAnonBackup.Size = new Size(274, 22);
            buttonAnonBackup.StyleController = layoutControl1;
            buttonAnonBackup.TabIndex = 15;
            buttonAnonBackup.Text = "Anonymisiert erstellen";

            buttonBackupErstellen.Location = new Point(36, 149);
            buttonBackupErstellen.Name = "buttonBackupErstellen";
            buttonBackupErstellen.Size = new Size(274, 22);
            buttonBackupErstellen.StyleController = layoutControl1;
            buttonBackupErstellen.TabIndex = 14;
            buttonBackupErstellen.Text = "Erstellen";

            buttonPwWiederherstellen.Location = new Point(36, 298);
            buttonPwWiederherstellen.Name = "buttonPwWiederherstellen";
            buttonPwWiederherstellen.Size = new Size(274, 22);
            buttonPwWiederherstellen.StyleController = layoutControl1;
            buttonPwWiederherstellen.TabIndex = 13;
            buttonPwWiederherstellen.Text = "Passwort für den GEObüro-Benutzer zurücksetzen";

            buttonFtRepair.AutoWidthInLayoutControl = true;
            buttonFtRepair.Location = new Point(250, 298);
            buttonFtRepair.Name = "buttonFtRepair";
            buttonFtRepair.Size = new Size(60, 22);
            buttonFtRepair.StyleController = layoutControl1;
            buttonFtRepair.TabIndex = 11;
            buttonFtRepair.Text = "Reparieren";

            buttonUkDetails.Location = new Point(270, 201);
            buttonUkDetails.Name = "buttonUkDetails";
            buttonUkDetails.Size = new Size(40, 22);
            buttonUkDetails.StyleController = layoutControl1;
            buttonUkDetails.TabIndex = 10;
            buttonUkDetails.Text = "Details";

            buttonFkDetails.Location = new Point(270, 175);
            buttonFkDetails.Name = "buttonFkDetails";
            buttonFkDetails.Size = new Size(40, 22);
            buttonFkDetails.StyleController = layoutControl1;
            buttonFkDetails.TabIndex = 1;
            buttonFkDetails.Text = "Details";

            buttonEmail.AutoWidthInLayoutControl = true;
            buttonEmail.ImageOptions.Image = (Image)resources.GetObject("buttonEmail.ImageOptions.Image");
            buttonEmail.ImageOptions.ImageIndex = 2;
            buttonEmail.ImageOptions.ImageToTextAlignment = ImageAlignToText.LeftTop;
            buttonEmail.Location = new Point(153, 227);
            buttonEmail.Name = "buttonEmail";
            buttonEmail.Size = new Size(157, 22);
            buttonEmail.StyleController = layoutControl1;
            buttonEmail.TabIndex = 9;
            buttonEmail.Text = "E-Mail an GEObüro-Support";

            checkEditUk.Location = new Point(36, 201);
            checkEditUk.Name = "checkEditUk";
            checkEditUk.Properties.Caption = "Eindeutige Daten sind mehrmals vorhanden";
            checkEditUk.Properties.ReadOnly = true;
            checkEditUk.Size = new Size(230, 20);
            checkEditUk.StyleController = layoutControl1;
            checkEditUk.TabIndex = 8;

            checkEditFk.Location = new Point(36, 175);
            checkEditFk.Name = "checkEditFk";
            checkEditFk.Properties.Caption = "Referenzen zu Daten, die nicht existieren";
            checkEditFk.Properties.ReadOnly = true;
            checkEditFk.Size = new Size(230, 20);
            checkEditFk.StyleController = layoutControl1;
            checkEditFk.TabIndex = 7;

            buttonClose.AutoWidthInLayoutControl = true;
            buttonClose.ImageOptions.ImageIndex = 0;
            buttonClose.ImageOptions.ImageToTextAlignment = ImageAlignToText.LeftTop;
            buttonClose.Location = new Point(262, 445);
            buttonClose.Name = "buttonClose";
            buttonClose.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            buttonClose.Size = new Size(72, 22);
            buttonClose.StyleController = layoutControl1;
            buttonClose.TabIndex = 5;
            buttonClose.Text = "Schließen";

            buttonPrüfen.AutoWidthInLayoutControl = true;
            buttonPrüfen.ImageOptions.Image = (Image)resources.GetObject("buttonPrüfen.ImageOptions.Image");
            buttonPrüfen.ImageOptions.ImageIndex = 1;
            buttonPrüfen.ImageOptions.ImageToTextAlignment = ImageAlignToText.LeftTop;
            buttonPrüfen.Location = new Point(264, 116);
            buttonPrüfen.Name = "buttonPrüfen";
            buttonPrüfen.Size = new Size(58, 22);
            buttonPrüfen.StyleController = layoutControl1;
            buttonPrüfen.TabIndex = 4;
            buttonPrüfen.Text = "Prüfen";

            checkEditFt.Location = new Point(36, 298);
            checkEditFt.Name = "checkEditFt";
            checkEditFt.Properties.Caption = "Volltextsuche aktiviert";
            checkEditFt.Properties.ReadOnly = true;
            checkEditFt.Size = new Size(210, 20);
            checkEditFt.StyleController = layoutControl1;
            checkEditFt.TabIndex = 7;

            checkEditFs.Location = new Point(36, 324);
            checkEditFs.Name = "checkEditFs";
            checkEditFs.Properties.Caption = "Filestream deaktiviert";
            checkEditFs.Properties.ReadOnly = true;
            checkEditFs.Size = new Size(210, 20);
            checkEditFs.StyleController = layoutControl1;
            checkEditFs.TabIndex = 8;

            buttonFsRepair.AutoWidthInLayoutControl = true;
            buttonFsRepair.Location = new Point(250, 324);
            buttonFsRepair.Name = "buttonFsRepair";
            buttonFsRepair.Size = new Size(60, 22);
            buttonFsRepair.StyleController = layoutControl1;
            buttonFsRepair.TabIndex = 9;
            buttonFsRepair.Text = "Reparieren";

            simpleButtonRestoreDatabase.Location = new Point(36, 201);
            simpleButtonRestoreDatabase.Name = "simpleButtonRestoreDatabase";
            simpleButtonRestoreDatabase.Size = new Size(274, 22);
            simpleButtonRestoreDatabase.StyleController = layoutControl1;
            simpleButtonRestoreDatabase.TabIndex = 27;
            simpleButtonRestoreDatabase.Text = "Wiederherstellen";

            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup2, layoutControlItem2, tabbedControlGroup1 });
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Size = new Size(346, 479);
            layoutControlGroup1.TextVisible = false;

            layoutControlGroup2.Items.AddRange(new BaseLayoutItem[] { layoutControlItem18 });
            layoutControlGroup2.Location = new Point(0, 0);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Size = new Size(326, 69);
            layoutControlGroup2.Text = "Datenbankverbindung";

            layoutControlItem18.Control = buttonEdit1;
            layoutControlItem18.Location = new Point(0, 0);
            layoutControlItem18.Name = "layoutControlItem18";
            layoutControlItem18.Size = new Size(302, 24);
            layoutControlItem18.Text = "UDL-Pfad:";
            layoutControlItem18.TextSize = new Size(94, 13);

            layoutControlItem2.Control = buttonClose;
            layoutControlItem2.ControlAlignment = ContentAlignment.MiddleRight;
            layoutControlItem2.FillControlToClientArea = false;
            layoutControlItem2.Location = new Point(0, 433);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(326, 26);
            layoutControlItem2.SizeConstraintsType = SizeConstraintsType.SupportHorzAlignment;
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextVisible = false;

            tabbedControlGroup1.Location = new Point(0, 69);
            tabbedControlGroup1.Name = "tabbedControlGroup1";
            tabbedControlGroup1.SelectedTabPage = layoutControlGroupRepair;
            tabbedControlGroup1.Size = new Size(326, 364);
            tabbedControlGroup1.TabPages.AddRange(new BaseLayoutItem[] { layoutControlGroupRepair, layoutControlGroupAdministration, layoutControlGroupRestore });
            tabbedControlGroup1.Text = "Wiederherstellen";

            layoutControlGroupRepair.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup5, layoutControlGroup6, layoutControlItem1 });
            layoutControlGroupRepair.Location = new Point(0, 0);
            layoutControlGroupRepair.Name = "layoutControlGroupRepair";
            layoutControlGroupRepair.Size = new Size(302, 317);
            layoutControlGroupRepair.Text = "Reparieren";

            layoutControlGroup5.Items.AddRange(new BaseLayoutItem[] { layoutControlItem4, layoutControlItem5, layoutControlItem6, layoutControlItem10, layoutControlItem11 });
            layoutControlGroup5.Location = new Point(0, 26);
            layoutControlGroup5.Name = "layoutControlGroup5";
            layoutControlGroup5.Size = new Size(302, 123);
            layoutControlGroup5.Text = "Fehler in der Datenbank";

            layoutControlItem4.Control = checkEditFk;
            layoutControlItem4.Location = new Point(0, 0);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new Size(234, 26);
            layoutControlItem4.TextSize = new Size(0, 0);
            layoutControlItem4.TextVisible = false;

            layoutControlItem5.Control = checkEditUk;
            layoutControlItem5.Location = new Point(0, 26);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new Size(234, 26);
            layoutControlItem5.TextSize = new Size(0, 0);
            layoutControlItem5.TextVisible = false;

            layoutControlItem6.Control = buttonEmail;
            layoutControlItem6.ControlAlignment = ContentAlignment.MiddleRight;
            layoutControlItem6.Location = new Point(0, 52);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new Size(278, 26);
            layoutControlItem6.TextSize = new Size(0, 0);
            layoutControlItem6.TextVisible = false;

            layoutControlItem10.Control = buttonFkDetails;
            layoutControlItem10.Location = new Point(234, 0);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new Size(44, 26);
            layoutControlItem10.TextSize = new Size(0, 0);
            layoutControlItem10.TextVisible = false;

            layoutControlItem11.Control = buttonUkDetails;
            layoutControlItem11.Location = new Point(234, 26);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new Size(44, 26);
            layoutControlItem11.TextSize = new Size(0, 0);
            layoutControlItem11.TextVisible = false;

            layoutControlGroup6.CustomizationFormText = "layoutControlGroup3";
            layoutControlGroup6.Items.AddRange(new BaseLayoutItem[] { layoutControlItem7, layoutControlItem8, layoutControlItem9, layoutControlItem12 });
            layoutControlGroup6.Location = new Point(0, 149);
            layoutControlGroup6.Name = "layoutControlGroup6";
            layoutControlGroup6.Size = new Size(302, 168);
            layoutControlGroup6.Text = "Fehler auf dem Datenbankserver";

            layoutControlItem7.Control = checkEditFt;
            layoutControlItem7.CustomizationFormText = "layoutControlItem4";
            layoutControlItem7.Location = new Point(0, 0);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new Size(214, 26);
            layoutControlItem7.Text = "layoutControlItem4";
            layoutControlItem7.TextSize = new Size(0, 0);
            layoutControlItem7.TextVisible = false;

            layoutControlItem8.Control = checkEditFs;
            layoutControlItem8.CustomizationFormText = "layoutControlItem5";
            layoutControlItem8.Location = new Point(0, 26);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new Size(214, 97);
            layoutControlItem8.Text = "layoutControlItem5";
            layoutControlItem8.TextSize = new Size(0, 0);
            layoutControlItem8.TextVisible = false;

            layoutControlItem9.Control = buttonFsRepair;
            layoutControlItem9.CustomizationFormText = "layoutControlItem6";
            layoutControlItem9.Location = new Point(214, 26);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new Size(64, 97);
            layoutControlItem9.Text = "layoutControlItem6";
            layoutControlItem9.TextSize = new Size(0, 0);
            layoutControlItem9.TextVisible = false;

            layoutControlItem12.Control = buttonFtRepair;
            layoutControlItem12.Location = new Point(214, 0);
            layoutControlItem12.Name = "layoutControlItem12";
            layoutControlItem12.Size = new Size(64, 26);
            layoutControlItem12.TextSize = new Size(0, 0);
            layoutControlItem12.TextVisible = false;

            layoutControlItem1.Control = buttonPrüfen;
            layoutControlItem1.ControlAlignment = ContentAlignment.MiddleRight;
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(302, 26);
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextVisible = false;

            layoutControlGroupAdministration.Items.AddRange(new BaseLayoutItem[] { layoutControlGroup3, layoutControlGroup4, layoutControlGroup7 });
            layoutControlGroupAdministration.Location = new Point(0, 0);
            layoutControlGroupAdministration.Name = "layoutControlGroupAdministration";
            layoutControlGroupAdministration.Size = new Size(302, 317);
            layoutControlGroupAdministration.Text = "Administration";

            layoutControlGroup3.CustomizationFormText = "layoutControlGroup3";
            layoutControlGroup3.Items.AddRange(new BaseLayoutItem[] { layoutControlItem22, layoutControlItem16, layoutControlItem15, layoutControlItem23 });
            layoutControlGroup3.Location = new Point(0, 0);
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.Size = new Size(302, 149);
            layoutControlGroup3.Text = "Datenbanksicherung";

            layoutControlItem22.Control = simpleButtonRestoreDatabase;
            layoutControlItem22.CustomizationFormText = "layoutControlItem22";
            layoutControlItem22.Location = new Point(0, 52);
            layoutControlItem22.Name = "layoutControlItem22";
            layoutControlItem22.Size = new Size(278, 26);
            layoutControlItem22.TextSize = new Size(0, 0);
            layoutControlItem22.TextVisible = false;

            layoutControlItem16.Control = buttonAnonBackup;
            layoutControlItem16.Location = new Point(0, 26);
            layoutControlItem16.Name = "layoutControlItem16";
            layoutControlItem16.Size = new Size(278, 26);
            layoutControlItem16.TextSize = new Size(0, 0);
            layoutControlItem16.TextVisible = false;

            layoutControlItem15.Control = buttonBackupErstellen;
            layoutControlItem15.Location = new Point(0, 0);
            layoutControlItem15.Name = "layoutControlItem15";
            layoutControlItem15.Size = new Size(278, 26);
            layoutControlItem15.TextSize = new Size(0, 0);
            layoutControlItem15.TextVisible = false;

            layoutControlItem23.Control = buttonTestumgebungErstellen;
            layoutControlItem23.Location = new Point(0, 78);
            layoutControlItem23.Name = "layoutControlItem23";
            layoutControlItem23.Size = new Size(278, 26);
            layoutControlItem23.TextSize = new Size(0, 0);
            layoutControlItem23.TextVisible = false;

            layoutControlGroup4.Items.AddRange(new BaseLayoutItem[] { layoutControlItem14, layoutControlItem21 });
            layoutControlGroup4.Location = new Point(0, 149);
            layoutControlGroup4.Name = "layoutControlGroup4";
            layoutControlGroup4.Size = new Size(302, 97);
            layoutControlGroup4.Text = "Wartung";

            layoutControlItem14.Control = buttonPwWiederherstellen;
            layoutControlItem14.Location = new Point(0, 0);
            layoutControlItem14.Name = "layoutControlItem14";
            layoutControlItem14.Size = new Size(278, 26);
            layoutControlItem14.TextSize = new Size(0, 0);
            layoutControlItem14.TextVisible = false;

            layoutControlItem21.Control = simpleButtonShowConnections;
            layoutControlItem21.Location = new Point(0, 26);
            layoutControlItem21.Name = "layoutControlItem21";
            layoutControlItem21.Size = new Size(278, 26);
            layoutControlItem21.TextSize = new Size(0, 0);
            layoutControlItem21.TextVisible = false;

            layoutControlItem17.Control = buttonKomprimieren;
            layoutControlItem17.Location = new Point(0, 0);
            layoutControlItem17.Name = "layoutControlItem17";
            layoutControlItem17.Size = new Size(278, 26);
            layoutControlItem17.TextSize = new Size(0, 0);
            layoutControlItem17.TextVisible = false;

            layoutControlGroupRestore.Items.AddRange(new BaseLayoutItem[] { layoutControlItemAuftrag, layoutControlItem19, layoutControlItem3, layoutControlItem13, layoutControlItem20, emptySpaceItem1, emptySpaceItem2, emptySpaceItem3 });
            layoutControlGroupRestore.Location = new Point(0, 0);
            layoutControlGroupRestore.Name = "layoutControlGroupRestore";
            layoutControlGroupRestore.Size = new Size(302, 317);
            layoutControlGroupRestore.Text = "Wiederherstellen";

            layoutControlItemAuftrag.Control = editorWrapperControlAuftrag;
            layoutControlItemAuftrag.Location = new Point(0, 24);
            layoutControlItemAuftrag.MaxSize = new Size(302, 22);
            layoutControlItemAuftrag.MinSize = new Size(302, 22);
            layoutControlItemAuftrag.Name = "layoutControlItemAuftrag";
            layoutControlItemAuftrag.Size = new Size(302, 22);
            layoutControlItemAuftrag.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItemAuftrag.Text = "Auftrag:";
            layoutControlItemAuftrag.TextSize = new Size(94, 13);

            layoutControlItem19.Control = simpleButtonRestore;
            layoutControlItem19.Location = new Point(175, 46);
            layoutControlItem19.MaxSize = new Size(127, 26);
            layoutControlItem19.MinSize = new Size(127, 26);
            layoutControlItem19.Name = "layoutControlItem19";
            layoutControlItem19.Size = new Size(127, 26);
            layoutControlItem19.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem19.TextSize = new Size(0, 0);
            layoutControlItem19.TextVisible = false;

            layoutControlItem3.Control = lookUpEditDatenbanken;
            layoutControlItem3.Location = new Point(0, 0);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(302, 24);
            layoutControlItem3.Text = "Backup-Datenbank:";
            layoutControlItem3.TextSize = new Size(94, 13);

            layoutControlItem13.Control = memoEditRestoreLog;
            layoutControlItem13.Location = new Point(0, 94);
            layoutControlItem13.Name = "layoutControlItem13";
            layoutControlItem13.Size = new Size(302, 197);
            layoutControlItem13.Text = "Log:";
            layoutControlItem13.TextLocation = DevExpress.Utils.Locations.Top;
            layoutControlItem13.TextSize = new Size(94, 13);

            layoutControlItem20.Control = simpleButtonClearLog;
            layoutControlItem20.Location = new Point(175, 291);
            layoutControlItem20.MaxSize = new Size(127, 26);
            layoutControlItem20.MinSize = new Size(127, 26);
            layoutControlItem20.Name = "layoutControlItem20";
            layoutControlItem20.Size = new Size(127, 26);
            layoutControlItem20.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem20.TextSize = new Size(0, 0);
            layoutControlItem20.TextVisible = false;

            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new Point(0, 291);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(175, 26);
            emptySpaceItem1.TextSize = new Size(0, 0);

            emptySpaceItem2.AllowHotTrack = false;
            emptySpaceItem2.Location = new Point(0, 46);
            emptySpaceItem2.Name = "emptySpaceItem2";
            emptySpaceItem2.Size = new Size(175, 26);
            emptySpaceItem2.TextSize = new Size(0, 0);

            emptySpaceItem3.AllowHotTrack = false;
            emptySpaceItem3.Location = new Point(0, 72);
            emptySpaceItem3.Name = "emptySpaceItem3";
            emptySpaceItem3.Size = new Size(302, 22);
            emptySpaceItem3.TextSize = new Size(0, 0);

            splashScreenManager1.ClosingDelay = 500;

            layoutControlGroup7.Items.AddRange(new BaseLayoutItem[] { layoutControlItem17 });
            layoutControlGroup7.Location = new Point(0, 246);
            layoutControlGroup7.Name = "layoutControlGroup7";
            layoutControlGroup7.Size = new Size(302, 71);
            layoutControlGroup7.Text = "Volltextindex";

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(342, 480);
            Controls.Add(layoutControl1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            IconOptions.Icon = (Icon)resources.GetObject("MainForm.IconOptions.Icon");
            MaximizeBox = false;
            Name = "MainForm";
            Text = "Datenbank prüfen";

            ((ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)memoEditRestoreLog.Properties).EndInit();
            ((ISupportInitialize)lookUpEditDatenbanken.Properties).EndInit();
            ((ISupportInitialize)buttonEdit1.Properties).EndInit();
            ((ISupportInitialize)checkEditUk.Properties).EndInit();
            ((ISupportInitialize)checkEditFk.Properties).EndInit();
            ((ISupportInitialize)checkEditFt.Properties).EndInit();
            ((ISupportInitialize)checkEditFs.Properties).EndInit();
            ((ISupportInitialize)layoutControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlGroup2).EndInit();
            ((ISupportInitialize)layoutControlItem18).EndInit();
            ((ISupportInitialize)layoutControlItem2).EndInit();
            ((ISupportInitialize)tabbedControlGroup1).EndInit();
            ((ISupportInitialize)layoutControlGroupRepair).EndInit();
            ((ISupportInitialize)layoutControlGroup5).EndInit();
            ((ISupportInitialize)layoutControlItem4).EndInit();
            ((ISupportInitialize)layoutControlItem5).EndInit();
            ((ISupportInitialize)layoutControlItem6).EndInit();
            ((ISupportInitialize)layoutControlItem10).EndInit();
            ((ISupportInitialize)layoutControlItem11).EndInit();
            ((ISupportInitialize)layoutControlGroup6).EndInit();
            ((ISupportInitialize)layoutControlItem7).EndInit();
            ((ISupportInitialize)layoutControlItem8).EndInit();
            ((ISupportInitialize)layoutControlItem9).EndInit();
            ((ISupportInitialize)layoutControlItem12).EndInit();
            ((ISupportInitialize)layoutControlItem1).EndInit();
            ((ISupportInitialize)layoutControlGroupAdministration).EndInit();
            ((ISupportInitialize)layoutControlGroup3).EndInit();
            ((ISupportInitialize)layoutControlItem22).EndInit();
            ((ISupportInitialize)layoutControlItem16).EndInit();
            ((ISupportInitialize)layoutControlItem15).EndInit();
            ((ISupportInitialize)layoutControlItem23).EndInit();
            ((ISupportInitialize)layoutControlGroup4).EndInit();
            ((ISupportInitialize)layoutControlItem14).EndInit();
            ((ISupportInitialize)layoutControlItem21).EndInit();
            ((ISupportInitialize)layoutControlItem17).EndInit();
            ((ISupportInitialize)layoutControlGroupRestore).EndInit();
            ((ISupportInitialize)layoutControlItemAuftrag).EndInit();
            ((ISupportInitialize)layoutControlItem19).EndInit();
            ((ISupportInitialize)layoutControlItem3).EndInit();
            ((ISupportInitialize)layoutControlItem13).EndInit();
            ((ISupportInitialize)layoutControlItem20).EndInit();
            ((ISupportInitialize)emptySpaceItem1).EndInit();
            ((ISupportInitialize)emptySpaceItem2).EndInit();
            ((ISupportInitialize)emptySpaceItem3).EndInit();
            ((ISupportInitialize)layoutControlGroup7).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
