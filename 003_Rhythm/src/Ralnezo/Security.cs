using System;
using System.Security.Cryptography;
using System.Text;

namespace Ralnezo{
// Encodes the request parameters put in the URL path and decodes the replies.
// X_OR: the UTF-8 bytes XORed with a fixed key, written as URL-safe Base64 (no '+', '/' or '=').
// RSA : OAEP-SHA1 blocks of the UTF-8 bytes under the built-in key pair, written the same way.
public static class Security
{
  public enum Mode { X_OR, RSA }

  // The callers pass null for the key, which selects the built-in key pair.
  public class RSAKey
  {
  }

  static readonly byte[] xorKey = Encoding.UTF8.GetBytes("Ralnezo.Security.X_OR");

  static readonly string rsaKey =
      "MIIEctDLJVSDMonnqlgL8c9NRGLCFGQOJWdgnaNsZdVGEsEENEGW0p+xC8q1+a+oKyOkh57il68nJF2gtqRWV3MZNivK2chl"
    + "CmEjcOL4785LHDHFlwg5LA6ocAcDpdcGAD1sX6kdql+kU8V5WbLtuC4n0muMwLNRILvOZMNV4MNnI/R7lRGdAyHuexa4NkfI"
    + "+WYmzb1RywjGEHFD10Ryn9v1/7ItPz4L8N4ziO3uWOItBkd8dipbKzAkGuJ6w/X3BfaL2yuDVNS8YZeRRp4uZpR8B5FlnxLL"
    + "Ha0qlB1zEyX6oh+xeQ4ZYaiO3OHGJzoJ3b36cS1qXT1u66xjqxwDNOxnsCzxTGOflVej3P+ZYAje+28ctA4hz0fbJSivNXOr"
    + "y5l5Y9JQAhTCCRSUmjFQYYkdcWXS42Th8OTHZ9pT4jyKVROblxB9mUI5EOGb10fFIHtObKI0czl5RtRgr+nvQr7/bduKm1Ff"
    + "WS13ZcrvMVWlNlPw8Kt8bTe4+8COqThXPsoD2FIDZ097h0zfqJML2Vj0nvP0RB/PU5gdP8XJLtAiAvpvgXlL7nHpDR/U67mS"
    + "qVD7w0/C4wEosx9V41xTs+56sItVq7FUfgGhy+W2lIQ/OhJdfB7gojbiKQfHJipLKXmd0Y1pnrXtmkj96GkI1xflmKLVFusx"
    + "tT670thnjG/dPusJ/AD4hj5sodcBwbggWjj7D3SA6tP8onUYYqbl/kyMo7+QFsc3E2w7js+OWVQAvMEzZG1pw75/kRmE0vEy"
    + "kdM7L7Zs9IB6YCI7Ip6I3blLt/R+B1x//0nuvd6OQnEpvFquxRLs89BCWdcziZdFMuN44e5oTUQ0EpoIA3HD6h9lJFSXUrto"
    + "uC6kT8pFv6s3dcc/Esjq6M9YXtEfmLJllt9HupOCykcElkBtgFAzf2FIAcEOfRDycL/dVtgyKVzP3p+4ao1DjbUWFC5P2MSI"
    + "P8IN0MUivH8BnSmDRFmVhQb02lgFORbVHzjGUJGZjI33FPUAsZYQpFQC9KjVFXk0m9y589ARmhNPkzikbe05JYWgqsGVdJIt"
    + "HVBxh/MmZV7gKcy2dN/DRyJGJba38OlE4VpZFHfZlXEWcHHYzwKbEKry2XMsz7J2FlSOEBf7XHxDcUq3aVRku3Tvz/w2Gs0r"
    + "gHdnF5nOa3O2yGWLsmF0bj8r+Rc7mmaLlK/r6K9+8dZ/SC2Uz8gTOqs0+p1omgvMSOZIA8q+MosSwVD1B2uKwK6Wet1YOQds"
    + "JoHSd7hGsyrGeuDildnKd58B5kFZzHMA43b09vhmyM6OPVIJkgK3iLqLJzxqWXWEb1ZLq5LZ8ErkqF1aSlmVDZcOGps1ZINe"
    + "9XQEHvl/VRufqMDHqTui+5GhrbBpHNDP7hno/BEJorKtEyDdxGEtjUL4o7y/LKGYzwJm9SMJN8k+Qfn7uVTBBWBGUAyYdNkf"
    + "VIOZqSAOMgFJXZAp3Dpaul7ElcHkDre7cMXDsLVKESa++dxw3T5AEJuTslvHs/J7L31HPsNoZnbnfZXk2ALKJIHoqdWRc4Is"
    + "r0TQjkhHKgbodxKXTB9G/wyrvmRrykMnfMT16icK0UOTzz5tzWv1wRAcG+oLpvywOcHZLA/nemwX3pYVIuQDVUMz";

  public static string encrypt(Mode mode, string plain, RSAKey key = null)
  {
    byte[] src = Encoding.UTF8.GetBytes(plain);
    if (mode == Mode.X_OR) return toText(xor(src));
    // A new RSA object is created and the key imported on every call.
    using (RSA rsa = open())
    {
      // OAEP-SHA1 adds 42 bytes, so a 2048-bit key takes 256 - 42 = 214 plain bytes per block.
      int block = rsa.KeySize / 8 - 42;
      byte[] dst = new byte[0];
      // The i == 0 test runs the loop once for an empty string, which still yields one encrypted
      // block.
      for (int i = 0; i < src.Length || i == 0; i += block)
      {
        byte[] part = rsa.Encrypt(src.AsSpan(i, Math.Min(block, src.Length - i)).ToArray(), RSAEncryptionPadding.OaepSHA1);
        int n = dst.Length;
        Array.Resize(ref dst, n + part.Length);
        part.CopyTo(dst, n);
      }
      return toText(dst);
    }
  }

  // Returns null when the text is not in this encoding, so the caller's decode yields nothing.
  public static string decrypt(Mode mode, string cipher, RSAKey key = null)
  {
    byte[] src = fromText(cipher);
    if (src == null) return null;
    // XOR with the same key undoes itself, so one routine both encodes and decodes.
    if (mode == Mode.X_OR) return Encoding.UTF8.GetString(xor(src));
    using (RSA rsa = open())
    {
      // Every cipher block is exactly the key size in bytes, and any other total length is
      // rejected.
      int block = rsa.KeySize / 8;
      if (src.Length % block != 0) return null;
      var ms = new System.IO.MemoryStream();
      for (int i = 0; i < src.Length; i += block)
      {
        // If any block fails to decrypt, the whole result is null.
        try { ms.Write(rsa.Decrypt(src.AsSpan(i, block).ToArray(), RSAEncryptionPadding.OaepSHA1)); }
        catch (CryptographicException) { return null; }
      }
      return Encoding.UTF8.GetString(ms.ToArray());
    }
  }

  static byte[] xor(byte[] src)
  {
    byte[] dst = new byte[src.Length];
    // The key repeats over the input, so byte i uses key byte i mod the key length.
    for (int i = 0; i < src.Length; i++) dst[i] = (byte)(src[i] ^ xorKey[i % xorKey.Length]);
    return dst;
  }

  static RSA open()
  {
    RSA rsa = RSA.Create();
    rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(rsaKey), out _);
    return rsa;
  }

  static string toText(byte[] b)
  {
    // For example, bytes FB FF encode to "+/8=" and come out as "-_8".
    return Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
  }

  static byte[] fromText(string s)
  {
    if (s == null) return null;
    s = s.Replace('-', '+').Replace('_', '/');
    // Restores the padding: length 6 gets two '=' and length 4 gets none because of the outer % 4.
    s += new string('=', (4 - s.Length % 4) % 4);
    // Text that is not valid Base64 gives null instead of throwing.
    try { return Convert.FromBase64String(s); }
    catch (FormatException) { return null; }
  }
}
}
