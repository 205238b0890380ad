/*
 * Exception for inter-process I/O failures that carries two settable values, a numeric error code
 * and a server-availability flag, besides the message and inner exception.
 */
#region Imported Namespaces

  using System;

#endregion

namespace QuateLix.Utilities.NamedPipes
{
  public class InterProcessIOException : Exception
  {
    #region Fields

      uint _errorCode;
      /// <summary>
      /// Starts true and no constructor changes it, so it reads false only after the setter is
      /// called; ErrorCode likewise starts at 0.
      /// </summary>
      bool _isServerAvailable = true;

    #endregion

    #region Constructors

      public InterProcessIOException(string message)
        : base(message)
      {
      }
      public InterProcessIOException(string message, Exception innerException)
        : base(message, innerException)
      {
      }
      protected InterProcessIOException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }

    #endregion

    #region Properties

      public bool IsServerAvailable
      {
        get { return _isServerAvailable; }
        set { _isServerAvailable = value; }
      }

      public uint ErrorCode
      {
        get { return _errorCode; }
        set { _errorCode = value; }
      }

    #endregion
  }
}
