/*
 * Describes one backup store found for a machine; ToString joins the letters and digits of Machine
 * and DriveName with an underscore, so machine "PC-1" and drive "C:" give "PC1_C".
 */
using System.Linq;
using System.Text;

namespace QuateLix.Retrieve
{
  public class BackupVolume
  {
    public string Machine { get; set; }
    public string StorePath { get; set; }
    public string Volume { get; set; }
    public string DriveName { get; set; }
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      foreach (char c in Machine)
      {
        if (char.IsLetterOrDigit(c))
        {
          sb.Append(c);
        }
      }
      sb.Append('_');
      foreach (char c in DriveName)
      {
        if (char.IsLetterOrDigit(c))
        {
          sb.Append(c);
        }
      }

      return sb.ToString();
    }
  } ;
} ;
