/*
 * Runs a lazily created singleton client that talks to a drive service over one named pipe. A
 * 1.5-second timer re-queries the drive list and raises EcoSystemChanged when the count or order
 * of drive letters changes. The static request methods each serialize a command, send it through
 * Exchange, read a fixed-size reply and parse it. Most of them raise IsDrivePollingDisabled around
 * the exchange so that the poll handler skips its own pipe request. Started self-tests are tracked
 * in a collection that a 15-second timer polls for SMART progress, reporting through
 * DiagnosticOperationStatusEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;
using QuateLix.Collections;
using QuateLix.Model;
using QuateLix.Utilities;
using QuateLix.Utilities.NamedPipes;

namespace QuateLix.Pridetec {
   public class PridetecServer {
      /// <summary>
      /// Configured and started by SetupPollTimer, which runs each time StartNamedPipes connects
      /// the pipe.
      /// </summary>
      private Timer _pollTimer = new Timer();
      private Timer _diagnosticTimer = new Timer();
      /// <summary>
      /// Replaced as a whole array by the poll handler and never changed in place, so a caller
      /// iterating it keeps a consistent snapshot.
      /// </summary>
      private ValraVex[] _valraVexs = new ValraVex[0];

      private const string PipeServer_NAME = "\\\\.\\pipe\\COM.WDC.PRIDETECServicePipe";
      private ClientPipeConnection _pipeClient;
      private static PridetecServer _instance = null;
      public const string ValidDriveLetters = "DEFGHIJKLMNOPQRSTUVWXYZ";

      /// <summary>
      /// Goes through Instance, so the first access creates the singleton, which connects the pipe
      /// and queries the drives.
      /// </summary>
      public static ValraVex[] ValraVexs {
         get { return PridetecServer.Instance._valraVexs; }
      }

      public static WDDeviceCollection WdDevices {
         get { return PridetecServer.Instance._wdDevices; }
      }

      /// <summary>
      /// Creates the singleton on first use; each later access returns the same object.
      /// </summary>
      private static PridetecServer Instance {
         get {
            if(_instance == null) {
               PridetecServer.CreateInstance();
            }
            return _instance;
         }
      }

      /// <summary>
      /// Reads _instance directly rather than Instance, so it throws NullReferenceException until
      /// CreateInstance or another Instance access has run.
      /// </summary>
      public static Boolean IsDrivePollingDisabled {
         get { return PridetecServer._instance._isPollingDisabled; }
         set { PridetecServer._instance._isPollingDisabled = value; }
      }
      private WDDeviceCollection _wdDevices;
      private DriveDiagnosticCollection _diagnosticsOps;
      /// <summary>
      /// Serializes poll-timer refreshes with each other and with subscription changes to
      /// EcoSystemChanged.
      /// </summary>
      private object objectLock;
      /// <summary>
      /// While true, HandlePollTimedExpired returns at once, so no poll request goes out on the
      /// shared pipe during another request's write and read.
      /// </summary>
      private Boolean _isPollingDisabled;

      #region Event Handling
      public static event EventHandler<DiagnosticStatusEventArgs> DiagnosticOperationStatusEvent;
      /// <summary>
      /// Copies the delegate to a local first, so an unsubscribe between the null check and the
      /// call cannot leave a null delegate to invoke. The sender is the singleton even though the
      /// event is static.
      /// </summary>
      protected virtual void OnDiagnosticStatusEvent(DiagnosticStatusEventArgs e) {
         EventHandler<DiagnosticStatusEventArgs> handler = DiagnosticOperationStatusEvent;
         if(handler != null) {
            handler(this, e);
         }
      }

      public event EcoSystemChangedEventHandler EcoSystemChangedEvent;

      /// <summary>
      /// Static facade over the instance event; touching Instance here creates the singleton if
      /// needed, and the lock keeps add and remove from overlapping a poll refresh.
      /// </summary>
      public static event EcoSystemChangedEventHandler EcoSystemChanged {
         add {
            lock(PridetecServer.Instance.objectLock) {
               PridetecServer.Instance.EcoSystemChangedEvent += value;
            }
         }
         remove {
            lock(PridetecServer.Instance.objectLock) {
               PridetecServer.Instance.EcoSystemChangedEvent -= value;
            }
         }
      }
      #endregion

      #region Class Methods
      /// <summary>
      /// Constructor to initialize instance
      /// </summary>
      private PridetecServer() {
         // Order matters: the pipe must be connected before RetrieveValraVexs writes to it, and the
         // poll timer started here can fire before objectLock is assigned below.
         this.StartNamedPipes();
         // Returns an empty array if the query fails, so construction still completes with no
         // drives.
         _valraVexs = this.RetrieveValraVexs();
         _wdDevices = WDDeviceCollection.FromDriveArray(_valraVexs);
         // Left disabled until PerformDiagnostics starts a test; each tick then polls every
         // tracked test every 15 seconds.
         _diagnosticTimer.Enabled = false;
         _diagnosticTimer.Interval = 15000;
         _diagnosticTimer.AutoReset = true;
         _diagnosticTimer.Elapsed += new ElapsedEventHandler(this.DiagnosticPollExpired);
         _diagnosticsOps = new DriveDiagnosticCollection();
         this.objectLock = new object();
      }
      /// <summary>
      /// Each call subscribes HandlePollTimedExpired once more, and only StopNamedPipes removes a
      /// subscription, so RestartNamedPipes is paired with HaltNamedPipes to keep one handler per
      /// tick.
      /// </summary>
      private void SetupPollTimer() {
         this._pollTimer.Interval = 1500;
         this._pollTimer.AutoReset = true;
         this._pollTimer.Elapsed += new ElapsedEventHandler(this.HandlePollTimedExpired);
         this._pollTimer.Start();
      }
      /// <summary>
      /// Closes any previous client, then connects a new one by pipe name and starts polling.
      /// </summary>
      private void StartNamedPipes() {
         if(this._pipeClient != null) {
            this._pipeClient.Close();
         }
         this._pipeClient = new ClientPipeConnection("COM.WDC.PRIDETECServicePipe");
         this._pipeClient.Connect();
         this.SetupPollTimer();
      }

      private void StopNamedPipes() {
         // Raising the flag while the client is closed makes a tick that fires in between return
         // early instead of using a closed or null client. It is cleared again once the timer has
         // stopped.
         PridetecServer.IsDrivePollingDisabled = true;
         if(this._pipeClient != null) {
            this._pipeClient.Close();
            this._pipeClient.Dispose();
         }
         this._pipeClient = null;
         this._pollTimer.Stop();
         // A new delegate instance still removes the earlier subscription, because delegate
         // equality compares target and method.
         this._pollTimer.Elapsed -= new ElapsedEventHandler(this.HandlePollTimedExpired);
         PridetecServer.IsDrivePollingDisabled = false;
      }

      /// <summary>
      /// Builds one ValraVex per volume letter of each recognised drive. A drive with no mounted
      /// volume gets the placeholder letter '?' with size 0 and an empty label, and drives whose
      /// product id maps to Unknown are dropped. The drive index passed on is 1-based, so response
      /// entry 0 becomes index 1.
      /// </summary>
      private ValraVex[] ProcessGetDeviceAbbreviatedResponse(Byte[] data) {
         List<ValraVex> drives = new List<ValraVex>();
         GetDeviceAbbreviatedResp resp = new GetDeviceAbbreviatedResp(data);
         DriveInfoAbbreviated driveInfo = null;
         ValraVexTypes driveType;
         Char[] volumeLetters = null;
         // Example: entry 0 with letters "EF" yields two ValraVex objects, for E and F, both with
         // drive index 1.
         for(Int32 i = 0; i < resp.TotalDriveCount; i++) {
            driveInfo = resp[i];
            if(String.IsNullOrEmpty(driveInfo.VolumeLetters)) {
               volumeLetters = new Char[] { '?' };
            }
            else {
               volumeLetters = driveInfo.VolumeLetters.ToCharArray();
            }
            foreach(Char driveLetter in volumeLetters) {
               driveType = ValraVex.RetrieveDriveType(driveInfo.ProductId);
               if(driveType != ValraVexTypes.Unknown) {
                  String driveLabel = String.Empty;
                  Int64 size = 0;
                  // TotalSize and VolumeLabel can throw for a drive that is not ready.
                  // RetrieveValraVexs catches that, so one such drive empties the whole result for
                  // that poll.
                  if(!driveLetter.Equals('?')) {
                     DriveInfo physicalDrive = new DriveInfo(driveLetter.ToString());
                     size = physicalDrive.TotalSize;
                     driveLabel = physicalDrive.VolumeLabel;
                  }
                  ValraVex drive = new ValraVex(driveLetter, driveType, driveInfo.SerialNumber,
                     driveInfo.DeviceUniqueId, driveInfo.FirmwareVersion, size, i + 1);
                  drive.VolumeLabel = driveLabel;
                  // Formatted as four uppercase hex digits, so a product id of 0x1A2 is stored as
                  // "01A2".
                  drive.ProductId = driveInfo.ProductId.ToString("X4");
                  drives.Add(drive);
               }
            }
         }
         return drives.ToArray();
      }

      /// <summary>
      /// Only closes the pipe; disposal is done by StopNamedPipes.
      /// </summary>
      ~PridetecServer() {
         if(this._pipeClient != null) {
            this._pipeClient.Close();
         }
      }

      /// <summary>
      /// Creates the PridetecServer Singleton Instance
      /// </summary>
      public static void CreateInstance() {
         // A second call finds an instance and does nothing.
         if(_instance == null) {
            _instance = new PridetecServer();
         }
      }

      /// <summary>
      /// Both static pipe helpers use _instance directly and require the singleton to exist.
      /// </summary>
      public static void RestartNamedPipes() {
         _instance.StartNamedPipes();
      }

      public static void HaltNamedPipes() {
         _instance.StopNamedPipes();
      }

      /// <summary>
      /// Returns the first drive with the letter, or null if none matches. Unmounted drives share
      /// the letter '?', so asking for '?' returns only the first of them.
      /// </summary>
      public static ValraVex GetValraVex(Char driveLetter) {
         ValraVex drive = null;
         if(PridetecServer._instance._valraVexs != null) {
            foreach(ValraVex d in PridetecServer._instance._valraVexs) {
               if(d.DriveLetter.Equals(driveLetter)) {
                  drive = d;
                  break;
               }
            }
         }
         return drive;
      }
      /// <summary>
      /// Any failure, including a null client after HaltNamedPipes, is logged and yields an empty
      /// array. To HasDriveEnvironmentChanged that looks like every drive was removed, unless the
      /// list was already empty.
      /// </summary>
      private ValraVex[] RetrieveValraVexs() {
         ValraVex[] drives = new ValraVex[0];
         try {
            Byte[] data;
            GetDeviceAbbreviatedCmd cmd = new GetDeviceAbbreviatedCmd();
            data = cmd.ToBytes();
            this._pipeClient.WriteBytes(data);
            data = this._pipeClient.ReadBytes(GetDeviceAbbreviatedCmd.GetDeviceAbbreviatedReplySize);
            drives = this.ProcessGetDeviceAbbreviatedResponse(data);
         }
         catch(Exception ex) {
            ApplicationLog.Instance.LogEvent(ex);
         }
         return drives;
      }
      /// <summary>
      /// Sends one request and reads its fixed-size reply. A pipe failure re-enables polling before
      /// rethrowing.
      /// </summary>
      private static Byte[] Exchange(Byte[] request, Int32 replySize) {
         // On success the flag is left as the caller set it, and the caller clears it. On failure
         // it is cleared here, because the exception skips the caller's own reset.
         try {
            Instance._pipeClient.WriteBytes(request);
            return Instance._pipeClient.ReadBytes(replySize);
         }
         catch {
            IsDrivePollingDisabled = false;
            throw;
         }
      }
      /// <summary>
      /// System.Timers.Timer raises Elapsed on pool threads, and ticks can overlap when a pipe
      /// exchange is slow. The lock makes overlapping refreshes run one after another.
      /// </summary>
      private void HandlePollTimedExpired(Object source, ElapsedEventArgs args) {
         if(PridetecServer.IsDrivePollingDisabled) {
            return;
         }

         lock(PridetecServer.Instance.objectLock) {
            ValraVex[] drives = this.RetrieveValraVexs();
            if(this.HasDriveEnvironmentChanged(drives)) {
               this._valraVexs = drives;
               // Anyone holding the old collection from WdDevices sees it emptied before the new
               // one is assigned.
               this._wdDevices.Clear();
               this._wdDevices = WDDeviceCollection.FromDriveArray(drives);
               if(this.EcoSystemChangedEvent != null) {
                  this.EcoSystemChangedEvent(this, new EcoSystemChangedEventArgs());
               }
            }
         }
      }

      /// <summary>
      /// Compares only the count and the letter at each position. Old [E,F] against new [E,G] or
      /// [F,E] is a change, but a different drive on the same letters, or a new size or label, is
      /// not.
      /// </summary>
      private Boolean HasDriveEnvironmentChanged(ValraVex[] valraVexs) {
         if(valraVexs.Length != _valraVexs.Length) {
            return true;
         }
         for(Int32 i = 0; i < valraVexs.Length; i++) {
            if(valraVexs[i].DriveLetter != _valraVexs[i].DriveLetter) {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Reads handy-store block 2 and decodes its first 24 bytes as UTF-16 (Encoding.Unicode,
      /// reached through UTF8Encoding), giving 12 characters with any trailing nulls kept. A
      /// leading null character means no label was stored, and an empty string is returned.
      /// </summary>
      public static String HandyStoreGetDriveLabel(String deviceUniqueId) {
         HandyStoreBlock handyStoreData;
         String remoteName = String.Empty;
         PridetecServer.IsDrivePollingDisabled = true;

         handyStoreData = PridetecServer.GetHandyStoreData(deviceUniqueId, 2);
         remoteName = UTF8Encoding.Unicode.GetString(
            handyStoreData.HandyStoreData, 0, 24);
         if(!String.IsNullOrEmpty(remoteName)) {
            if(remoteName.Substring(0, 1).Equals("\0")) {
               remoteName = String.Empty;
            }
         }
         PridetecServer.IsDrivePollingDisabled = false;
         return remoteName;
      }

      public static void HandyStoreSetDriveLabel(String deviceUniqueId, String driveLabel) {
         HandyStoreBlock handyStoreData = new HandyStoreBlock(HandyStoreBlockType.UserSettingInfo);
         Byte[] userData = HandyStoreBlock.CreateUserSettingsDataBlock(driveLabel);
         handyStoreData.HandyStoreData = userData;
         // Written to block 2, the same block HandyStoreGetDriveLabel reads.
         PridetecServer.SetHandyStoreData(deviceUniqueId, 2, handyStoreData);
      }

      /// <summary>
      /// The command is built as a read, and the reply has the same fixed size as the request
      /// structure.
      /// </summary>
      private static HandyStoreBlock GetHandyStoreData(string deviceUniqueId, int blockNumber) {
         HandyStoreTransferCmd cmd = new HandyStoreTransferCmd(deviceUniqueId, blockNumber, true);
         PridetecServer.IsDrivePollingDisabled = true;
         HandyStoreTransferResp resp;
         Byte[] data = PridetecServer.Exchange(cmd.ToBytes(), HandyStoreTransferCmd.HandyStoreXferStructSize);
         resp = new HandyStoreTransferResp(data);
         PridetecServer.IsDrivePollingDisabled = false;
         return resp.HandyStoreData;
      }

      private static void SetHandyStoreData(string deviceUniqueId, int blockNumber, HandyStoreBlock data) {
         HandyStoreTransferCmd cmd = new HandyStoreTransferCmd(deviceUniqueId, blockNumber, true);
         PridetecServer.IsDrivePollingDisabled = true;

         cmd.HandyStoreData = data;
         // The command is constructed as a read, so the read flag is turned off here to make it a
         // write of the supplied block.
         cmd.IsRead = false;

         Byte[] temp = PridetecServer.Exchange(cmd.ToBytes(), HandyStoreTransferCmd.HandyStoreXferStructSize);
         HandyStoreTransferResp resp = new HandyStoreTransferResp(temp);
         PridetecServer.IsDrivePollingDisabled = false;
      }

      /// <summary>
      /// Reads block 1 and decodes 101 bytes starting at offset 16 as UTF-16. A leading null
      /// character returns an empty string.
      /// </summary>
      public static String HandyStoreGetPasswordHint(String deviceUniqueId) {
         HandyStoreBlock handyStoreData;
         String remoteName = String.Empty;
         PridetecServer.IsDrivePollingDisabled = true;

         handyStoreData = PridetecServer.GetHandyStoreData(deviceUniqueId, 1);
         remoteName = UTF8Encoding.Unicode.GetString(handyStoreData.HandyStoreData, 16, 101);
         if(!String.IsNullOrEmpty(remoteName)) {
            if(remoteName.Substring(0, 1).Equals("\0")) {
               remoteName = String.Empty;
            }
         }
         PridetecServer.IsDrivePollingDisabled = false;
         return remoteName;
      }
      public static void HandyStoreSetPasswordHint(String deviceUniqueId, String hint) {
         HandyStoreBlock handyStoreData = new HandyStoreBlock(HandyStoreBlockType.PasswordInfo);
         Byte[] passwordData = HandyStoreBlock.CreatePasswordInfoDataBlock(hint);
         handyStoreData.HandyStoreData = passwordData;
         PridetecServer.SetHandyStoreData(deviceUniqueId, 1, handyStoreData);
      }
      /// <summary>
      /// Sends the same command as InvertDriveLabel, with the second argument true and the third
      /// false.
      /// </summary>
      public static OperationsPageXferResp GetInvertLabelStatus(String deviceUniqueId) {
         OperationsPageXferCmd cmd = new OperationsPageXferCmd(deviceUniqueId, true, false);
         OperationsPageXferResp resp;
         Byte[] data;
         data = PridetecServer.Exchange(cmd.ToBytes(), OperationsPageXferCmd.OperationsPageXferSize);
         resp = new OperationsPageXferResp(data);
         PridetecServer.IsDrivePollingDisabled = false;
         return resp;
      }
      public static OperationsPageXferResp InvertDriveLabel(String deviceUniqueId, Boolean invertLabel) {
         OperationsPageXferCmd cmd = new OperationsPageXferCmd(deviceUniqueId, false, invertLabel);
         PridetecServer.IsDrivePollingDisabled = true;
         OperationsPageXferResp resp;
         Byte[] data;
         data = PridetecServer.Exchange(cmd.ToBytes(), OperationsPageXferCmd.OperationsPageXferSize);
         resp = new OperationsPageXferResp(data);
         PridetecServer.IsDrivePollingDisabled = false;
         return resp;
      }

      /// <summary>
      /// DriveLabelGet and DriveLabelSet pass the same 168 to the command. They differ only in the
      /// label and in the final flag.
      /// </summary>
      public static DisplayLabelTransferResp DriveLabelGet(String deviceUniqueId) {
         DisplayLabelTransferCmd cmd = new DisplayLabelTransferCmd(deviceUniqueId, 168, true);
         IsDrivePollingDisabled = true;
         DisplayLabelTransferResp resp;
         Byte[] temp = PridetecServer.Exchange(cmd.ToBytes(), DisplayLabelTransferCmd.DisplayLabelTransferStructSize);
         resp = new DisplayLabelTransferResp(temp);
         IsDrivePollingDisabled = false;
         return resp;
      }

      public static DisplayLabelTransferResp DriveLabelSet(String deviceUniqueId, String driveLabel) {
         DisplayLabelTransferCmd cmd = new DisplayLabelTransferCmd(deviceUniqueId, driveLabel, 168, false);
         IsDrivePollingDisabled = true;
         DisplayLabelTransferResp resp;
         Byte[] temp = PridetecServer.Exchange(cmd.ToBytes(), DisplayLabelTransferCmd.DisplayLabelTransferStructSize);
         resp = new DisplayLabelTransferResp(temp);
         IsDrivePollingDisabled = false;
         return resp;
      }

      /// <summary>
      /// Also called by HandlePasswordOperation before every password command.
      /// </summary>
      public static EncryptionGetStatusResp GetEncryptionStatus(String deviceUniqueId) {
         EncryptionGetStatusCmd cmd = new EncryptionGetStatusCmd(deviceUniqueId);
         IsDrivePollingDisabled = true;
         EncryptionGetStatusResp resp;
         Byte[] data;
         data = PridetecServer.Exchange(cmd.ToBytes(), 186);
         resp = new EncryptionGetStatusResp(data);
         IsDrivePollingDisabled = false;
         return resp;
      }

      public static EncryptionPasswordResp SetPassword(String deviceUniqueId, String newPassword) {
         EncryptionPasswordResp resp;
         // HandlePasswordOperation replaces cmd.PasswordLength with the value the drive reports
         // before sending.
         EncryptionPasswordCmd cmd = new EncryptionPasswordCmd(deviceUniqueId, DeviceCommands.EncryptionSetPassword,
            null, newPassword, 0);
         resp = PridetecServer.HandlePasswordOperation(cmd);
         return resp;
      }

      public static EncryptionPasswordResp ChangePassword(String deviceUniqueId, String oldPassword,
         String newPassword) {
         EncryptionPasswordResp resp;
         EncryptionPasswordCmd cmd = new EncryptionPasswordCmd(deviceUniqueId, DeviceCommands.EncryptionChangePassword,
            oldPassword, newPassword, 0);
         resp = PridetecServer.HandlePasswordOperation(cmd);
         return resp;
      }

      public static EncryptionPasswordResp RemovePassword(String deviceUniqueId, String oldPassword) {
         EncryptionPasswordResp resp;
         EncryptionPasswordCmd cmd = new EncryptionPasswordCmd(deviceUniqueId,
            DeviceCommands.EncryptionRemovePassword, oldPassword, null, 0);
         resp = HandlePasswordOperation(cmd);
         return resp;
      }

      public static EncryptionPasswordResp UnlockEncryption(String deviceUniqueId, String oldPassword) {
         EncryptionPasswordResp resp;
         EncryptionPasswordCmd cmd = new EncryptionPasswordCmd(deviceUniqueId, 
            DeviceCommands.EncryptionUnlock, oldPassword, null, 0);
         resp = PridetecServer.HandlePasswordOperation(cmd);
         return resp;
      }

      /// <summary>
      /// Two exchanges: the status query, then the password command with the drive's PasswordLength
      /// copied in. GetEncryptionStatus clears the polling flag on return, so a poll tick can run
      /// before the flag is raised again here. The thread then sleeps 250 ms before sending.
      /// </summary>
      private static EncryptionPasswordResp HandlePasswordOperation(EncryptionPasswordCmd cmd) {
         EncryptionPasswordResp resp;
         EncryptionGetStatusResp status = PridetecServer.GetEncryptionStatus(cmd.DeviceUniqueID);
         cmd.PasswordLength = status.PasswordLength;
         PridetecServer.IsDrivePollingDisabled = true;
         System.Threading.Thread.Sleep(250);
         Byte[] temp = PridetecServer.Exchange(cmd.ToBytes(), EncryptionPasswordCmd.EncryptionPasswordStructSize);
         resp = new EncryptionPasswordResp(temp);
         PridetecServer.IsDrivePollingDisabled = false;
         return resp;
      }

      public static EncryptionResetResp ResetDeviceEncryptionKey(String deviceUniqueId) {
         // Each call builds a new random key in EncryptionResetCmd's constructor, so repeated
         // resets send different keys.
         EncryptionResetCmd cmd = new EncryptionResetCmd(deviceUniqueId);
         EncryptionResetResp resp;
         Byte[] data;
         data = PridetecServer.Exchange(cmd.ToBytes(), EncryptionResetCmd.EncryptionResetStructSize);
         resp = new EncryptionResetResp(data);
         return resp;
      }

      /// <summary>
      /// Reads device configuration page 1
      /// </summary>
      /// <param name="deviceUniqueId">device unique id</param>
      /// <returns>data structure containing device status</returns>
      public static DeviceConfigurationPageXferResp CheckDeviceConfiguration(String deviceUniqueId) {
         DeviceConfigurationPageXferResp resp;
         Byte[] data;
         IsDrivePollingDisabled = true;

         // Page 1 is requested here; GetDeviceConfiguration passes 0.
         DeviceConfigurationPageXferCmd cmd = new DeviceConfigurationPageXferCmd(deviceUniqueId, 1, true);
         // Write the data and read the reply
         data = PridetecServer.Exchange(cmd.ToBytes(), DeviceConfigurationPageXferCmd.DeviceConfigurationPageXferSize);
         resp = new DeviceConfigurationPageXferResp(data);
         IsDrivePollingDisabled = false;
         return resp;
      }

      /// <summary>
      /// Retrieve drive configuration structure
      /// </summary>
      /// <param name="deviceUniqueId">deviceUniqueId</param>
      /// <returns>structure of device</returns>
      public static DeviceConfigurationPageXferResp GetDeviceConfiguration(String deviceUniqueId) {
         DeviceConfigurationPageXferResp resp;
         Byte[] data;
         IsDrivePollingDisabled = true;
         DeviceConfigurationPageXferCmd cmd = new DeviceConfigurationPageXferCmd(deviceUniqueId, 0, true);
         // Write the data and read the reply
         data = PridetecServer.Exchange(cmd.ToBytes(), DeviceConfigurationPageXferCmd.DeviceConfigurationPageXferSize);
         resp = new DeviceConfigurationPageXferResp(data);
         IsDrivePollingDisabled = false;
         return resp;
      }
      /// <summary>
      /// Write the new configuration to the drive
      /// </summary>
      /// <param name="cmd">drive configuration to write</param>
      /// <returns>the result</returns>
      public static DeviceConfigurationPageXferResp SetDeviceConfiguration(DeviceConfigurationPageXferCmd cmd) {
         DeviceConfigurationPageXferResp resp;
         Byte[] data;
         IsDrivePollingDisabled = true;
         // Changes the caller's command object, which stays a write after this call.
         cmd.IsRead = false;
         // Write the data and read the reply
         data = PridetecServer.Exchange(cmd.ToBytes(), DeviceConfigurationPageXferCmd.DeviceConfigurationPageXferSize);
         resp = new DeviceConfigurationPageXferResp(data);
         IsDrivePollingDisabled = false;
         return resp;
      }

      /// <summary>
      /// Returns UInt32.MaxValue without sending anything when DiagnosticsInProcess reports a
      /// running test. Otherwise it returns the drive's status. Example: QuickTest maps to
      /// SelfTestCodes.Short, is tracked, is sent, and a status of 0 starts the 15-second progress
      /// timer.
      /// </summary>
      public static UInt32 PerformDiagnostics(String deviceUniqueId, DiagnosticOperations operation) {
         UInt32 status = UInt32.MaxValue;
         IsDrivePollingDisabled = true;

         if(PridetecServer.DiagnosticsInProcess(deviceUniqueId) == DiagnosticOperations.None) {
            DriveDiagnosticEntity entity = new DriveDiagnosticEntity();
            entity.Code = DiagnosticOperationToSelfTestCode(operation);
            // Pass/fail tests are not tracked, so they produce no progress events from
            // DiagnosticPollExpired.
            if(operation != DiagnosticOperations.PassFailTest) {
               entity.DeviceUniqueId = deviceUniqueId;
               lock(Instance._diagnosticsOps) {
                  Instance._diagnosticsOps.Add(entity);
               }
            }

            SelfTestCmd cmd = new SelfTestCmd(deviceUniqueId, entity.Code);
            SelfTestResp resp;
            Byte[] data = Exchange(cmd.ToBytes(), SelfTestResp.SelfTestResponseStructSize);
            resp = new SelfTestResp(data);
            status = resp.Status;
            if(status == 0) {
               if(!Instance._diagnosticTimer.Enabled) {
                  Instance._diagnosticTimer.Start();
               }
            }
         }
         IsDrivePollingDisabled = false;
         return status;
      }

      /// <summary>
      /// Sends Abort and, when the status is 0, removes the tracked entry. The diagnostic timer
      /// keeps running until its next tick finds the collection empty and stops itself.
      /// </summary>
      public static UInt32 CancelDiagnostic(String deviceUniqueId) {
         IsDrivePollingDisabled = true;
         SelfTestCmd cmd = new SelfTestCmd(deviceUniqueId, SelfTestCodes.Abort);
         SelfTestResp resp;
         Byte[] data = Exchange(cmd.ToBytes(), SelfTestResp.SelfTestResponseStructSize);
         resp = new SelfTestResp(data);
         UInt32 status = resp.Status;
         if(status == 0) {
            // Cancelling a test not in _diagnosticsOps, such as a pass/fail test, makes
            // diagnosticEntity null here and raises no status event.
            DriveDiagnosticEntity diagnosticEntity;
            lock(Instance._diagnosticsOps) {
               diagnosticEntity = Instance._diagnosticsOps.Find(deviceUniqueId);
               Instance._diagnosticsOps.Remove(deviceUniqueId);
            }

            if(diagnosticEntity != null) {
               DiagnosticStatusEventArgs args = new DiagnosticStatusEventArgs(deviceUniqueId,
                  SelfTestCodeToDiagnosticOperation(diagnosticEntity.Code), "cancelled", 100);
               Instance.OnDiagnosticStatusEvent(args);
            }
         }
         IsDrivePollingDisabled = false;
         return status;
      }

      public static SelfTestResultsResp GetDiagnosticResults(String deviceUniqueId) {
         SelfTestResultsCmd cmd = new SelfTestResultsCmd(deviceUniqueId);
         IsDrivePollingDisabled = true;

         SelfTestResultsResp resp;
         Byte[] data = Exchange(cmd.ToBytes(), SelfTestResultsCmd.SelfTestResultsStructSize);
         resp = new SelfTestResultsResp(data);
         
         IsDrivePollingDisabled = false;
         // Writes the reply's FirstTwentyBytes to the console on each call.
         Console.WriteLine("SelfTestResultsResp: {0}", resp.FirstTwentyBytes);
         return resp;
      }

      /// <summary>
      /// Looks the device up in the current drive list for its DiagnosticId and returns null if it
      /// is absent. DiagnosticPollExpired treats that null as a finished test.
      /// </summary>
      public static SelfTestSmartDataResp GetDiagnosticsSmartData(String deviceUniqueId) {
         SelfTestSmartDataResp resp = null;

         foreach(ValraVex d in Instance._valraVexs) {
            if(d.DeviceUniqueId.Equals(deviceUniqueId)) {
               SelfTestSmartDataCmd cmd = new SelfTestSmartDataCmd(deviceUniqueId, d.DiagnosticId);
               Byte[] data = Exchange(cmd.ToBytes(), SelfTestSmartDataCmd.SelfTestSmartDataStructSize);
               resp = new SelfTestSmartDataResp(data);
               break;
            }
         }
         return resp;
      }

      public static ChangeStandbyTimerResp SetStandByTime(String deviceUniqueId, UInt32 standbyTime) {
         ChangeStandbyTimerCmd cmd = new ChangeStandbyTimerCmd(deviceUniqueId, standbyTime);
         PridetecServer.IsDrivePollingDisabled = true;
         Byte[] data = PridetecServer.Exchange(cmd.ToBytes(), ChangeStandbyTimerCmd.ChangeStandbyTimerStructSize);
         ChangeStandbyTimerResp resp = new ChangeStandbyTimerResp(data);
         PridetecServer.IsDrivePollingDisabled = false;
         return resp;
      }

      public static ChangeStandbyTimerResp GetStandByTime(String deviceUniqueId) {
         // Reuses the set command with UInt32.MaxValue as the time and switches it to a read.
         ChangeStandbyTimerCmd cmd = new ChangeStandbyTimerCmd(deviceUniqueId, 0xFFFFFFFF);
         IsDrivePollingDisabled = true;
         cmd.IsRead = true;
         Byte[] data = Exchange(cmd.ToBytes(), ChangeStandbyTimerCmd.ChangeStandbyTimerStructSize);
         ChangeStandbyTimerResp resp = new ChangeStandbyTimerResp(data);
         IsDrivePollingDisabled = false;
         return resp;
      }

      /// <summary>
      /// Returns None unless the reply reports a test in progress, in which case it returns the
      /// reply's SelfTestCommand.
      /// </summary>
      public static DiagnosticOperations DiagnosticsInProcess(string deviceUniqueId) {
         SelfTestResultsCmd cmd = new SelfTestResultsCmd(deviceUniqueId);
         SelfTestResultsResp resp;
         DiagnosticOperations diagInProcess = DiagnosticOperations.None;
         IsDrivePollingDisabled = true;
         Byte[] data = Exchange(cmd.ToBytes(), SelfTestResultsCmd.SelfTestResultsStructSize);
         resp = new SelfTestResultsResp(data);
         if(resp.IsTestInProgress) {
            diagInProcess = resp.SelfTestCommand;
         }
         IsDrivePollingDisabled = false;
         return diagInProcess;
      }
      /// <summary>
      /// Convert self test code to diagnostic operation
      /// </summary>
      /// <param name="code">self test code</param>
      /// <returns>diagnostic operation</returns>
      private static DiagnosticOperations SelfTestCodeToDiagnosticOperation(SelfTestCodes code) {
         // A code not listed maps to None.
         DiagnosticOperations op = DiagnosticOperations.None;
         switch(code) {
         case SelfTestCodes.Short:
            op = DiagnosticOperations.QuickTest;
            break;
         case SelfTestCodes.Extended:
            op = DiagnosticOperations.ExtensiveTest;
            break;
         case SelfTestCodes.Abort:
            op = DiagnosticOperations.Abort;
            break;
         case SelfTestCodes.Default:
            op = DiagnosticOperations.PassFailTest;
            break;
         }
         return op;
      }
      /// <summary>
      /// Convert diagnostic operation to self test code
      /// </summary>
      /// <param name="operation">diagnostic operation</param>
      /// <returns>self test command code</returns>
      private static SelfTestCodes DiagnosticOperationToSelfTestCode(DiagnosticOperations operation) {
         // An operation not listed, including None, maps to Abort.
         SelfTestCodes code = SelfTestCodes.Abort;
         switch(operation) {
         case DiagnosticOperations.PassFailTest:
            code = SelfTestCodes.Default;
            break;
         case DiagnosticOperations.QuickTest:
            code = SelfTestCodes.Short;
            break;
         case DiagnosticOperations.ExtensiveTest:
            code = SelfTestCodes.Extended;
            break;
         case DiagnosticOperations.Abort:
            code = SelfTestCodes.Abort;
            break;
         }
         return code;
      }

      /// <summary>
      /// Each tracked test gets one SMART query per tick. A self-test status from 1 to 14 below 100
      /// percent is reported as a failure but stays tracked, so it is reported again on every tick.
      /// Entries that reach 100 percent, or whose drive is no longer present, are removed after the
      /// loop, because removing while enumerating would invalidate the enumerator.
      /// </summary>
      private void DiagnosticPollExpired(Object source, ElapsedEventArgs e) {
         List<DriveDiagnosticEntity> completedOps = new List<DriveDiagnosticEntity>();
         SelfTestSmartDataResp resp;
         DiagnosticStatusEventArgs args;
         String message;
         // Copies the entries under the lock and runs the slow SMART queries without it, so
         // PerformDiagnostics and CancelDiagnostic can change the collection in the meantime.
         List<DriveDiagnosticEntity> trackedOps = new List<DriveDiagnosticEntity>();
         lock(this._diagnosticsOps) {
            foreach(DriveDiagnosticEntity ent in this._diagnosticsOps) {
               trackedOps.Add(ent);
            }
         }

         foreach(DriveDiagnosticEntity ent in trackedOps) {
            message = String.Empty;
            resp = PridetecServer.GetDiagnosticsSmartData(ent.DeviceUniqueId);
            if(resp == null) {
               completedOps.Add(ent);
               continue;
            }
            // Example: 40 percent with status 0 raises "40% complete". Status 7 at 40 percent
            // raises "Failed with code: 7" with HasErrors set.
            if(resp.PercentComplete < 100) {
               if(resp.SelfTestStatus > 0 && resp.SelfTestStatus < 15) {
                  message = String.Format("Failed with code: {0}", resp.SelfTestStatus);
                  args = new DiagnosticStatusEventArgs(ent.DeviceUniqueId,
                     SelfTestCodeToDiagnosticOperation(ent.Code), message, resp.PercentComplete);
                  args.HasErrors = true;
               }
               else {
                  message = String.Format("{0}% complete", resp.PercentComplete);
                  args = new DiagnosticStatusEventArgs(ent.DeviceUniqueId,
                  SelfTestCodeToDiagnosticOperation(ent.Code), message, resp.PercentComplete);
               }
               this.OnDiagnosticStatusEvent(args);
            }
            else if(resp.PercentComplete >= 100) {
               args = new DiagnosticStatusEventArgs(ent.DeviceUniqueId,
               SelfTestCodeToDiagnosticOperation(ent.Code), "Pass!", 100);
               this.OnDiagnosticStatusEvent(args);
               completedOps.Add(ent);
            }
         }
         lock(this._diagnosticsOps) {
            foreach(DriveDiagnosticEntity ent in completedOps) {
               this._diagnosticsOps.Remove(ent);
            }
            // PerformDiagnostics starts the timer again when a new test succeeds.
            if(this._diagnosticsOps.Count == 0) {
               this._diagnosticTimer.Stop();
            }
         }
      }
      #endregion

   }
}
