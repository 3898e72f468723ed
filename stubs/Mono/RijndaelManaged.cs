// Stand-in for the RijndaelManaged class of Unity's Mono runtime, which takes a 256-bit block as
// .NET's does not. The cipher is BouncyCastle's Rijndael engine with the block size asked, in CBC
// mode with PKCS7 padding, the only mode and padding the game sets.
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

public class RijndaelManaged
{
    public PaddingMode Padding { get; set; }
    public CipherMode Mode { get; set; }
    public int KeySize { get; set; }
    public int BlockSize { get; set; }

    public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) { return new Transform(true, BlockSize, key, iv); }
    public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) { return new Transform(false, BlockSize, key, iv); }

    class Transform : ICryptoTransform
    {
        readonly BufferedBlockCipher cipher;
        readonly int size;

        public Transform(bool encrypt, int blockSize, byte[] key, byte[] iv)
        {
            size = blockSize / 8;
            cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(blockSize)), new Pkcs7Padding());
            cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), iv));
        }

        public int InputBlockSize { get { return size; } }
        public int OutputBlockSize { get { return size; } }
        public bool CanTransformMultipleBlocks { get { return true; } }
        public bool CanReuseTransform { get { return false; } }

        public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
        {
            return cipher.ProcessBytes(input, offset, count, output, outputOffset);
        }

        public byte[] TransformFinalBlock(byte[] input, int offset, int count)
        {
            return cipher.DoFinal(input, offset, count);
        }

        public void Dispose() { }
    }
}
