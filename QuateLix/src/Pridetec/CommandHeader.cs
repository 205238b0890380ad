using System;
using System.IO;
using System.Text;
using QuateLix.Utilities;

namespace QuateLix.Pridetec
{
    /// <summary>
    /// The 28 bytes that start every command and reply: the command, the sizes of the request and
    /// of the reply, the status and response the service sets, and two reserved words.
    /// </summary>
    public class CommandHeader
    {
        public const int CommandHeaderSize = 28;

        private uint _command;
        private int _size;
        private int _replySize;
        private uint _status;
        private uint _response;
        private uint _reserved1;
        private uint _reserved2;

        public CommandHeader(DeviceCommands command, int requestSize, int replySize)
        {
            _command = (uint)command;
            _size = requestSize;
            _replySize = replySize;
        }

        public CommandHeader(MemoryStream ms)
        {
            ConverterReader.Read(ms, ref _command);
            ConverterReader.Read(ms, ref _size);
            ConverterReader.Read(ms, ref _replySize);
            ConverterReader.Read(ms, ref _status);
            ConverterReader.Read(ms, ref _response);
            ConverterReader.Read(ms, ref _reserved1);
            ConverterReader.Read(ms, ref _reserved2);
        }

        public DeviceCommands Command
        {
            get { return (DeviceCommands)_command; }
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public int ReplySize
        {
            get { return _replySize; }
            set { _replySize = value; }
        }

        /// <summary>
        /// 0 (PRIDETEC_Error_Definitions.VELRARA_EXEC_SUCCESS) when the command succeeded.
        /// </summary>
        public uint Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public uint Response
        {
            get { return _response; }
            set { _response = value; }
        }

        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            ConverterWriter.Write(ms, _command);
            ConverterWriter.Write(ms, _size);
            ConverterWriter.Write(ms, _replySize);
            ConverterWriter.Write(ms, _status);
            ConverterWriter.Write(ms, _response);
            ConverterWriter.Write(ms, _reserved1);
            ConverterWriter.Write(ms, _reserved2);
            return ms.ToArray();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Command header:");
            builder.Append(Environment.NewLine);
            builder.AppendFormat("\tCommand: {0}{1}", Command, Environment.NewLine);
            builder.AppendFormat("\tSize: {0}{1}", _size, Environment.NewLine);
            builder.AppendFormat("\tReply size: {0}{1}", _replySize, Environment.NewLine);
            builder.AppendFormat("\tStatus: 0x{0:X8}{1}", _status, Environment.NewLine);
            builder.AppendFormat("\tResponse: 0x{0:X8}{1}", _response, Environment.NewLine);
            return builder.ToString();
        }
    }
}
