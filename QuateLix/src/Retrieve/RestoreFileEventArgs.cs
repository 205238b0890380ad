/*
 * Carries a file name and a byte count. Both are set once at construction and can only be read
 * afterwards.
 */
namespace QuateLix.Retrieve
{
  using System;

  public class RestoreFileEventArgs : EventArgs
  {
    protected string _fileName;
    protected ulong _bytes;

    public RestoreFileEventArgs(string fileName, ulong bytes)
    {
      _fileName = fileName;
      _bytes = bytes;
    }

    public string FileName
    {
      get { return _fileName; }
    }

    public ulong Bytes
    {
      get { return _bytes; }
    }
  }
}
