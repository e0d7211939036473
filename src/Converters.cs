/*
 * WPF binding converters that turn byte counts, fractions and booleans into display values, plus a
 * small user control and a reader for embedded resource streams. The converters are independent
 * and keep no state, each working on one bound value or, for the bar width, a pair of values. The
 * resource reader reads a four-byte header whose first byte, bitwise inverted, holds flags that
 * select DES decryption and Deflate decompression. When both flags are set, the decrypted bytes
 * are fed into the decompressor. Both stages write into two static memory streams reused across
 * calls, so reads go through a lock except on the fallback path.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;
using System.Reflection;

namespace Downloads
{
  /// <summary>
  /// المحوّل الرمزي الذي يحوّل بين الحجم بالوحدة الأساسية (البايت) والأحجام بوحدات أخرى
  /// </summary>
  [ValueConversion(typeof(Int64), typeof(String))]
  public sealed class FileSizeInt64Converter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Unboxes directly to Int64, so the binding must supply a long; an int or a null source
      // throws here.
      return ByteToString((Int64)value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Flags.Get(332);
    }

    #endregion

    /// <summary>
    /// Divides by 1000 with integer truncation until the value is under 1000, counting the steps to
    /// pick the suffix. For example, 1,234,567 becomes 1234 and then 1, giving "1 MB", while 999
    /// stays "999 bytes". Negative values skip the loop and get " bytes". The Int64 maximum needs
    /// six divisions, so the index stops at " EB".
    /// </summary>
    private static String ByteToString(Int64 b)
    {
      String[] postfixes = new String[] { " bytes", " KB", " MB", " GB", " TB", " PB", " EB", " ZB", " YB" };
      int index = 0;
      while (b >= 1000)
      {
        ++index;
        b = b / 1000;
      }
      return String.Format("{0}{1}", b, postfixes[index]);
    }
  }

  /// <summary>
  /// المحوّل الرمزي المتعدّد لحساب عرض الشريط
  /// الفكرة هي تحويل النسبة المئوية للإكمال إلى عدد بكسلات يمضي داخل العرض الكلي للشريط
  /// بحيث تظهر نسبة من الشريط مساوية للنسبة المئوية للإكمال
  /// </summary>
  public sealed class DoublePairConverter : IMultiValueConverter
  {
    #region IMultiValueConverter Members

    /// <summary>
    /// تحويل النسبة المئوية للإكمال إلى عرض ضمن العرض الكلي للشريط
    /// </summary>
    /// <param name="values">بالترتيب، النسبة المئوية للإكمال، العرض الكلي للشريط</param>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      double percentage, total;

      // Both values are unboxed as double, so each bound source must produce a double; an int or
      // an unset value throws.
      percentage = (double)values[0];
      total = (double)values[1];

      // Clamps the product into the range from 0 to total, so the first value acts as a fraction
      // of the bar: 0.4 with 200 gives 80, 1.5 gives 200, and -0.2 gives 0.
      return  Math.Max(0, Math.Min(percentage * total, total));
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }

  [ValueConversion(typeof(Boolean), typeof(Boolean))]
  public sealed class BooleanConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only a Boolean target is accepted; any other target type fails with a resource message.
      if (targetType != typeof(Boolean))
        throw new InvalidOperationException(ResourceStrings.Get(2164));

      return (Boolean)value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }

  public sealed partial class ToggleHostControl : UserControl
  {
    public ToggleHostControl()
    {
      // Loads the control's XAML-defined content.
      InitializeComponent();
    }
  }

  [ValueConversion(typeof(Boolean), typeof(String))]
  public sealed class BoolToTextConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The text names the action that flips the current state: true yields "Disable" and false
      // yields "Enable".
      Boolean toggle = (Boolean)value;
      if (toggle)
        return "Disable";

      return "Enable";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only the exact string "Enable" maps to true; null, a non-string value or any other text
      // gives false.
      String action = value as String;
      if (action == "Enable")
        return true;

      return false;
    }
  }

  /// <summary>
  /// Holds the shared scratch streams and the lock used by ReadStream; all members are static, so
  /// every caller shares the same buffers.
  /// </summary>
  internal sealed class EmbeddedResourceReader
  {
    private static readonly object s_lock;
    private static MemoryStream s_decompressedStream;
    private static MemoryStream s_compressedStream;

    private const int MaxDecompressedStreamCapacity = int.MaxValue;
    private const int MinDecompressedStreamCapacity = int.MinValue;

    /// <summary>
    /// Creates both scratch streams empty and growable, together with the lock object used by
    /// ReadLocked.
    /// </summary>
    static EmbeddedResourceReader()
    {
      s_decompressedStream = null;
      s_compressedStream = null;

      s_decompressedStream = new MemoryStream(0);
      s_compressedStream = new MemoryStream(0);

      s_lock = new object();
    }

    /// <summary>
    /// Extracts the 16 hex digits after "PublicKeyToken=" in the assembly's full name and returns
    /// them as eight bytes in the order written, so "0123456789abcdef" gives 01 23 45 67 89 ab cd
    /// ef. Returns null when no token appears, when the token is "null", or when parsing throws.
    /// </summary>
    private static byte[] GetPublicKey(Assembly assembly)
    {
      try
      {
        String assemblyFullName = assembly.FullName;

        int key = assemblyFullName.IndexOf("PublicKeyToken=");
        if (key < 0)
        {
          key = assemblyFullName.IndexOf("publickeytoken=");
        }

        if (key < 0)
        {
          return null;
        }

        key += "PublicKeyToken=".Length;
        if (assemblyFullName[key] == 'n' || assemblyFullName[key] == 'N')
        {
          return null;
        }

        String publicKeyString = assemblyFullName.Substring(key, 16);
        Int64 publicKeyInt64 = Int64.Parse(publicKeyString, NumberStyles.HexNumber);
        byte[] publicKeyBytes = BitConverter.GetBytes(publicKeyInt64);

        // On a little-endian machine BitConverter yields the parsed number low byte first, so
        // reversing restores the digit order of the string.
        Array.Reverse(publicKeyBytes);

        return publicKeyBytes;
      }


      catch
      {
      }

      return null;
    }

    /// <summary>
    /// Reads the source stream into a byte[] while holding the lock.
    /// </summary>
    /// <param name="source">stream to read into bytes</param>
    internal static byte[] ReadLocked(Stream source)
    {
      byte[] ret;

      // The lock serializes use of the static scratch streams, which every ReadStream call resets
      // and refills.
      lock (s_lock)
      {
        ret = ReadStream(MaxDecompressedStreamCapacity, source);
      }

      return ret;
    }

    internal static byte[] ReadWithFallback(long assemblyFileLength, Stream assemblyStream)
    {
      try
      {
        return ReadLocked(assemblyStream);
      }
      catch (HostProtectionException)
      {
        // When ReadLocked raises HostProtectionException, the read falls back to ReadStream
        // without taking the lock.
        return ReadStream(assemblyFileLength, assemblyStream);
      }
    }

    /// <summary>
    /// Reads the source stream into a byte[], decrypting and decompressing it as the header flags require.
    /// </summary>
    /// <param name="maxDecompressedStreamCapacity">not used</param>
    /// <param name="source">stream to read into bytes</param>
    internal static byte[] ReadStream(long maxDecompressedStreamCapacity, Stream source)
    {
      Stream input = source;
      MemoryStream result = null;
      // The first header byte is stored inverted, so complementing it recovers the flag bits; the
      // next three header bytes are then skipped. The ushort complement also sets the high byte,
      // which neither tested flag uses.
      ushort flags = (ushort)source.ReadByte();
      flags = (ushort)~flags;
      for (int i = 1; i < 4; i++)
        source.ReadByte();
      if ((flags & /* ENCRYPTED */ 0x2) != 0)
      {
        DESCryptoServiceProvider cryptoStream = new DESCryptoServiceProvider();

        byte[] rgbKey = new byte[8];
        // After the header come an eight-byte DES key and an eight-byte IV, read in that order.
        source.Read(rgbKey, 0, 8);
        cryptoStream.Key = rgbKey;

        byte[] rgbIV = new byte[8];
        source.Read(rgbIV, 0, 8);

        bool isZero = true;
        foreach (byte b in rgbIV)
          if (b != 0) { isZero = false; break; }

        // An IV of all zero bytes in the stream is replaced by the executing assembly's public key
        // token bytes.
        if (isZero)
          rgbIV = GetPublicKey(Assembly.GetExecutingAssembly());

        cryptoStream.IV = rgbIV;

        if (s_decompressedStream == null)
        {
          if (MaxDecompressedStreamCapacity == int.MaxValue)
            s_decompressedStream = new MemoryStream((int)source.Length);
          else
            s_decompressedStream = new MemoryStream(MaxDecompressedStreamCapacity);
        }
        // Resetting position and length discards the previous call's output while keeping the
        // buffer for reuse.
        s_decompressedStream.Position = 0;
        s_decompressedStream.SetLength(0);
        ICryptoTransform cryptoTransform = cryptoStream.CreateDecryptor();
        int blockSize = cryptoTransform.InputBlockSize;

        byte[] source2 = new byte[cryptoTransform.InputBlockSize];
        byte[] output = new byte[cryptoTransform.OutputBlockSize];
        int write = (int)source.Position;
        // Full blocks are transformed while more than one block remains, so the last 1 to
        // blockSize bytes go to TransformFinalBlock, which removes the padding. With 8-byte blocks
        // and 20 bytes left, two blocks pass through the loop and 4 bytes are final; with exactly
        // 16 left, one block is looped and 8 bytes are final.
        while (write + blockSize < source.Length)
        {
          source.Read(source2, 0, blockSize);
          int len = cryptoTransform.TransformBlock(source2, 0, blockSize, output, 0);
          s_decompressedStream.Write(output, 0, len);

          write += blockSize;
        }

        source.Read(source2, 0, (int)(source.Length - write));
        byte[] finalBytes = cryptoTransform.TransformFinalBlock(source2, 0, (int)(source.Length - write));

        s_decompressedStream.Write(finalBytes, 0, finalBytes.Length);
        // The decrypted bytes become the input for decompression when that flag is also set.
        input = s_decompressedStream;
        input.Position = 0;
        result = s_decompressedStream;
      }

      if ((flags & /* LZ_COMPRESSED */ 0x8) != 0)
      {
        if (s_compressedStream == null)
        {
          if (MinDecompressedStreamCapacity == int.MinValue)
            s_compressedStream = new MemoryStream((int)(input.Length * 2));
          else
            s_compressedStream = new MemoryStream(MinDecompressedStreamCapacity);
        }
        s_compressedStream.Position = 0;
        s_compressedStream.SetLength(0);
        // Inflates in 1000-byte chunks until Read returns zero, writing into the second scratch
        // stream.
        DeflateStream decompressionStream = new DeflateStream(input, CompressionMode.Decompress);

        int bytes;
        int bufferSize = 1000;
        byte[] buffer = new byte[bufferSize];

        do
        {
          bytes = decompressionStream.Read(buffer, 0, bufferSize);
          if (bytes > 0)
          {
            s_compressedStream.Write(buffer, 0, bytes);
          }
        } while (bytes > 0);
        result = s_compressedStream;
      }
      // ToArray copies the scratch stream, so the returned array stays valid after the next call
      // resets it.
      if (result != null)
        return result.ToArray();
      // With neither flag set, the rest of the source after the header is returned unchanged.
      byte[] ret = new byte[source.Length - source.Position];
      source.Read(ret, 0, ret.Length);
      return ret;
    }
  }

  [ValueConversion(typeof(Int32), typeof(String))]
  public sealed class FileSizeInt32Converter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
	    // Appends a resource string to the integer without scaling it, unlike the Int64 converter.
	    return String.Concat((Int32)value, ResourceStrings.Get(2221));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Flags.Get(392);
    }

    #endregion
  }
}
