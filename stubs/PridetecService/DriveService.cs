// Stand-in for the drive service that answers on the pipe COM.WDC.PRIDETECServicePipe: it reads each command of
// PridetecServer and answers it in the same layout, for the drives that folders of this machine stand for.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using QuateLix;
using QuateLix.Pridetec;
using QuateLix.Utilities;

namespace PridetecService
{
    /// <summary>
    /// The drive service. Its drives are the folders listed in QUATELIX_DRIVES (separated by
    /// Path.PathSeparator, ';' on Windows); a listed folder that exists is an attached drive. A folder
    /// may be followed by "=" and the drive's product id (as 1112); one followed by "=NAS" is a network
    /// drive, which is none of this service's. Each
    /// message on the pipe is its length (4 bytes) and its bytes, as ClientPipeConnection sends
    /// them; each reply is the command with the drive's answer filled in and the status set in its
    /// header.
    /// </summary>
    public class DriveService
    {
        public const string PipeName = "COM.WDC.PRIDETECServicePipe";

        /// <summary>
        /// Where the body of a command starts: after the header, the SCSI response and the id.
        /// </summary>
        private static readonly int BodyOffset = CommandHeader.CommandHeaderSize + new ScsiResponse().ToBytes().Length + 64;

        private readonly List<Drive> _drives = new List<Drive>();
        private readonly object _sync = new object();

        public DriveService(string drives)
        {
            foreach (string entry in (drives ?? string.Empty).Split(Path.PathSeparator))
            {
                int model = entry.LastIndexOf('=');
                string folder = (model < 0 ? entry : entry.Substring(0, model)).Trim();
                string productId = model < 0 ? string.Empty : entry.Substring(model + 1).Trim();
                if (folder.Length > 0 && string.Compare(productId, "NAS", true) != 0)
                {
                    _drives.Add(new Drive(Path.GetFullPath(folder), productId.Length > 0 ? productId : Drive.DefaultProductId));
                }
            }
        }

        /// <summary>
        /// Serves each client that connects, on a thread of its own. Does not return.
        /// </summary>
        public void Run()
        {
            while (true)
            {
                NamedPipeServerStream pipe = new NamedPipeServerStream(PipeName, PipeDirection.InOut,
                    NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
                pipe.WaitForConnection();
                Thread client = new Thread(() => Serve(pipe));
                client.IsBackground = true;
                client.Start();
            }
        }

        private void Serve(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                try
                {
                    byte[] request;
                    while ((request = ReadMessage(pipe)) != null)
                    {
                        byte[] reply;
                        lock (_sync)
                        {
                            reply = Answer(request);
                        }
                        byte[] message = new byte[4 + reply.Length];
                        BitConverter.GetBytes(reply.Length).CopyTo(message, 0);
                        reply.CopyTo(message, 4);
                        pipe.Write(message, 0, message.Length);
                        pipe.Flush();
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        /// <summary>
        /// The next message, or null when the client closed the pipe.
        /// </summary>
        private static byte[] ReadMessage(Stream pipe)
        {
            byte[] length = ReadExactly(pipe, 4);
            return length == null ? null : ReadExactly(pipe, BitConverter.ToInt32(length, 0));
        }

        private static byte[] ReadExactly(Stream pipe, int count)
        {
            byte[] data = new byte[count];
            for (int done = 0, read; done < count; done += read)
            {
                read = pipe.Read(data, done, count - done);
                if (read == 0)
                {
                    return null;
                }
            }
            return data;
        }

        private byte[] Answer(byte[] request)
        {
            MemoryStream ms = new MemoryStream(request);
            CommandHeader header = new CommandHeader(ms);

            foreach (Drive each in _drives)
            {
                each.Refresh();
            }

            if (header.Command == DeviceCommands.GetDeviceAbbreviated)
            {
                return ListDrives(header);
            }

            new ScsiResponse(ms);
            string id = null;
            ConverterReader.Read(ms, ref id, 32);
            Drive drive = _drives.Find(d => d.IsAttached && d.DeviceUniqueId == id);
            if (drive == null)
            {
                return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_DEVICE_NOT_FOUND);
            }

            switch (header.Command)
            {
                case DeviceCommands.EncryptionGetStatus:
                    {
                        EncryptionGetStatusCmd cmd = new EncryptionGetStatusCmd(request);
                        cmd.EncryptionCapabilitiesStatus.SecurityStatus = drive.SecurityStatus;
                        cmd.EncryptionCapabilitiesStatus.PasswordLength = Drive.PasswordLength;
                        return WithStatus(cmd.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                    }
                case DeviceCommands.EncryptionSetPassword:
                case DeviceCommands.EncryptionChangePassword:
                case DeviceCommands.EncryptionRemovePassword:
                case DeviceCommands.EncryptionUnlock:
                    {
                        EncryptionPasswordCmd cmd = new EncryptionPasswordCmd(request);
                        return WithStatus(request, drive.Password(header.Command, cmd.OldPassword, cmd.NewPassword));
                    }
                case DeviceCommands.EncryptionResetKey:
                    return WithStatus(request, drive.Reset());
                case DeviceCommands.HandyStoreXfer:
                    {
                        HandyStoreTransferCmd cmd = new HandyStoreTransferCmd(request);
                        if (cmd.BlockNumber < 1 || cmd.BlockNumber > 15)
                        {
                            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND);
                        }
                        if (!cmd.IsRead)
                        {
                            drive.HandyStore[cmd.BlockNumber] = cmd.HandyStoreData.ToBytes();
                            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                        }
                        byte[] block;
                        if (drive.HandyStore.TryGetValue(cmd.BlockNumber, out block))
                        {
                            cmd.HandyStoreData = new HandyStoreBlock(block);
                        }
                        return WithStatus(cmd.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                    }
                case DeviceCommands.DisplayLabelXfer:
                    {
                        DisplayLabelTransferCmd cmd = new DisplayLabelTransferCmd(request);
                        if (!cmd.IsRead)
                        {
                            drive.DisplayLabel = cmd.IsClear ? null : request;
                            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                        }
                        // A blank display answers with the request's own map (blanks).
                        DisplayLabelTransferCmd shown = new DisplayLabelTransferCmd(drive.DisplayLabel ?? request);
                        shown.IsRead = true;
                        return WithStatus(shown.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                    }
                case DeviceCommands.OperationsPageXfer:
                    {
                        OperationsPageXferCmd cmd = new OperationsPageXferCmd(request);
                        if (!cmd.IsRead)
                        {
                            drive.InvertLabel = cmd.InvertLabel;
                            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                        }
                        cmd.InvertLabel = drive.InvertLabel;
                        return WithStatus(cmd.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                    }
                case DeviceCommands.DeviceConfigurationPageXfer:
                    return ConfigurationPage(drive, request);
                case DeviceCommands.StandByTimerXfer:
                    {
                        ChangeStandbyTimerCmd cmd = new ChangeStandbyTimerCmd(request);
                        if (!cmd.IsRead)
                        {
                            drive.StandbyTime = cmd.StanbyTime;
                            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                        }
                        cmd.StanbyTime = drive.StandbyTime;
                        return WithStatus(cmd.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                    }
                case DeviceCommands.SelfTest:
                    return WithStatus(request, drive.SelfTest(new SelfTestCmd(request).SelfTestCode));
                case DeviceCommands.SelfTestResults:
                    // The results log: byte 8 holds the kind of the last test and its status.
                    request[BodyOffset + 8] = drive.SelfTestLogByte;
                    return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                case DeviceCommands.SelfTestSmartData:
                    // After the drive number, the 512 SMART bytes: byte 363 is the self-test
                    // execution status (high nibble) and the tenths still to go (low nibble).
                    request[BodyOffset + 1 + 363] = drive.SelfTestExecutionStatus;
                    return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
                default:
                    return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND);
            }
        }

        /// <summary>
        /// Page 0 holds the settings in force; page 1, read only, the ones the drive lets change:
        /// the virtual CD switch.
        /// </summary>
        private static byte[] ConfigurationPage(Drive drive, byte[] request)
        {
            DeviceConfigurationPageXferCmd cmd = new DeviceConfigurationPageXferCmd(request);
            if (cmd.PageCode == 0 && !cmd.IsRead)
            {
                drive.ConfigurationPage = request;
                return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
            }
            if (cmd.PageCode == 1 && cmd.IsRead)
            {
                cmd.DisableCDROM = true;
                return WithStatus(cmd.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
            }
            if (cmd.PageCode == 0)
            {
                DeviceConfigurationPageXferCmd page = new DeviceConfigurationPageXferCmd(drive.ConfigurationPage ?? request);
                page.IsRead = true;
                return WithStatus(page.ToBytes(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
            }
            return WithStatus(request, PRIDETEC_Error_Definitions.VELRARA_INVALID_COMMAND);
        }

        /// <summary>
        /// The attached drives, one block each: serial number, volume letters, product id (hex),
        /// unique id, firmware.
        /// </summary>
        private byte[] ListDrives(CommandHeader header)
        {
            List<Drive> attached = _drives.FindAll(d => d.IsAttached);
            MemoryStream reply = new MemoryStream();
            byte[] temp = header.ToBytes();
            reply.Write(temp, 0, temp.Length);
            temp = new ScsiResponse().ToBytes();
            reply.Write(temp, 0, temp.Length);
            ConverterWriter.Write(reply, attached.Count);
            foreach (Drive drive in attached)
            {
                ConverterWriter.Write(reply, drive.SerialNumber, 16);
                ConverterWriter.Write(reply, drive.VolumeLetters, 26);
                ConverterWriter.Write(reply, drive.ProductId, 4);
                ConverterWriter.Write(reply, drive.DeviceUniqueId, 32);
                ConverterWriter.Write(reply, Drive.FirmwareVersion, 4);
            }
            return WithStatus(reply.ToArray(), PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS);
        }

        private static byte[] WithStatus(byte[] reply, PRIDETEC_Error_Definitions status)
        {
            CommandHeader header = new CommandHeader(new MemoryStream(reply));
            header.Status = (uint)status;
            header.ToBytes().CopyTo(reply, 0);
            return reply;
        }
    }
}
