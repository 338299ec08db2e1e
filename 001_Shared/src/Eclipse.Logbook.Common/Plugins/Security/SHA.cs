using Eclipse.Plugin.Security;
using System;

namespace Eclipse.Plugin.Security
{
    /// <summary>
    /// Managed SHA-384: the SHA-512 compression with its own initial values, truncated to six
    /// words. It has its own copies of the round constants and helper functions, identical to those
    /// in SHA512.
    /// </summary>
    public class SHA384
    {
        /// <summary>
        /// SHA-384 initial hash values. Changing any one of them changes every digest.
        /// </summary>
        private const ulong _H00 = 0xCBBB9D5DC1059ED8;
        private const ulong _H10 = 0x629A292A367CD507;
        private const ulong _H20 = 0x9159015A3070DD17;
        private const ulong _H30 = 0x152FECD8F70E5939;
        private const ulong _H40 = 0x67332667FFC00B31;
        private const ulong _H50 = 0x8EB44A8768581511;
        private const ulong _H60 = 0xDB0C2E0D64F98FA7;
        private const ulong _H70 = 0x47B5481DBEFA4FA4;

        /// <summary>
        /// Returns the digest as Base64. A 48-byte digest gives 64 characters with no '=' padding.
        /// </summary>
        public static string CalculateHashString(string toHash)
        {
            return Convert.ToBase64String(MessageSHA384(EncodingHelper.StringToAscii(toHash)));
        }

        /// <summary>
        /// Pads to a multiple of 128 bytes: the message, a 0x80 byte, zeros, then a 16-byte
        /// big-endian bit length. A 3-byte message gets 109 padding bytes plus 16 length bytes,
        /// making one 128-byte block. A 120-byte message gets 120 + 16, making two blocks. Empty
        /// input gives one block starting with 0x80.
        /// </summary>
        public static byte[] MessageSHA384(byte[] message)
        {
            int blocks = message.Length >> 7;
            int paddBytes;
            // 112 is 128 minus the 16 length bytes. A tail of 112 bytes or more leaves no room for
            // the length, so an extra block is added.
            if ((message.Length & 127) < 112)
            {
                blocks++;
                paddBytes = 112;
            }
            else
            {
                blocks += 2;
                paddBytes = 240;
            }

            long bitLength = message.Length << 3;
            byte[] fullMessage, padding, lengthPad;
            byte[] temp;

            padding = new byte[paddBytes - (message.Length & 127)];
            padding[0] = 128;
            for (int i = 1; i < padding.Length; i++)
            {
                padding[i] = 0;
            }

            fullMessage = new byte[blocks * 128];

            Array.Copy(message, 0, fullMessage, 0, message.Length);
            Array.Copy(padding, 0, fullMessage, message.Length, padding.Length);

            // BitConverter gives host byte order. The reversal below assumes little-endian and
            // writes the length big-endian into the last 8 of the 16 bytes; the first 8 stay zero.
            temp = BitConverter.GetBytes(bitLength);
            lengthPad = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                if (i < 8)
                {
                    lengthPad[i] = 0;
                }
                else
                {
                    lengthPad[i] = temp[15 - i];
                }
            }

            Array.Copy(lengthPad, 0, fullMessage, message.Length + padding.Length, 16);

            return Hash384(blocks, fullMessage);
        }

        /// <summary>
        /// Processes n 128-byte blocks from m, so n must equal m.Length / 128. All ulong additions
        /// rely on unchecked wraparound mod 2^64.
        /// </summary>
        private static byte[] Hash384(int n, byte[] m)
        {
            // The 80 round constants, used in order for t = 0..79.
            ulong[] k = {
                         0x428a2f98d728ae22ul, 0x7137449123ef65cdul, 0xb5c0fbcfec4d3b2ful, 0xe9b5dba58189dbbcul, 0x3956c25bf348b538ul,
                         0x59f111f1b605d019ul, 0x923f82a4af194f9bul, 0xab1c5ed5da6d8118ul, 0xd807aa98a3030242ul, 0x12835b0145706fbeul,
                         0x243185be4ee4b28cul, 0x550c7dc3d5ffb4e2ul, 0x72be5d74f27b896ful, 0x80deb1fe3b1696b1ul, 0x9bdc06a725c71235ul,
                         0xc19bf174cf692694ul, 0xe49b69c19ef14ad2ul, 0xefbe4786384f25e3ul, 0x0fc19dc68b8cd5b5ul, 0x240ca1cc77ac9c65ul,
                         0x2de92c6f592b0275ul, 0x4a7484aa6ea6e483ul, 0x5cb0a9dcbd41fbd4ul, 0x76f988da831153b5ul, 0x983e5152ee66dfabul,
                         0xa831c66d2db43210ul, 0xb00327c898fb213ful, 0xbf597fc7beef0ee4ul, 0xc6e00bf33da88fc2ul, 0xd5a79147930aa725ul,
                         0x06ca6351e003826ful, 0x142929670a0e6e70ul, 0x27b70a8546d22ffcul, 0x2e1b21385c26c926ul, 0x4d2c6dfc5ac42aedul,
                         0x53380d139d95b3dful, 0x650a73548baf63deul, 0x766a0abb3c77b2a8ul, 0x81c2c92e47edaee6ul, 0x92722c851482353bul,
                         0xa2bfe8a14cf10364ul, 0xa81a664bbc423001ul, 0xc24b8b70d0f89791ul, 0xc76c51a30654be30ul, 0xd192e819d6ef5218ul,
                         0xd69906245565a910ul, 0xf40e35855771202aul, 0x106aa07032bbd1b8ul, 0x19a4c116b8d2d0c8ul, 0x1e376c085141ab53ul,
                         0x2748774cdf8eeb99ul, 0x34b0bcb5e19b48a8ul, 0x391c0cb3c5c95a63ul, 0x4ed8aa4ae3418acbul, 0x5b9cca4f7763e373ul,
                         0x682e6ff3d6b2b8a3ul, 0x748f82ee5defb2fcul, 0x78a5636f43172f60ul, 0x84c87814a1f0ab72ul, 0x8cc702081a6439ecul,
                         0x90befffa23631e28ul, 0xa4506cebde82bde9ul, 0xbef9a3f7b2c67915ul, 0xc67178f2e372532bul, 0xca273eceea26619cul,
                         0xd186b8c721c0c207ul, 0xeada7dd6cde0eb1eul, 0xf57d4f7fee6ed178ul, 0x06f067aa72176fbaul, 0x0a637dc5a2c898a6ul,
                         0x113f9804bef90daeul, 0x1b710b35131c471bul, 0x28db77f523047d84ul, 0x32caab7b40c72493ul, 0x3c9ebe0a15c9bebcul,
                         0x431d67c49c100d4cul, 0x4cc5d4becb3e42b6ul, 0x597f299cfc657e2aul, 0x5fcb6fab3ad6faecul, 0x6c44198c4a475817ul
                     };

            ulong temp1, temp2, A, B, C, D, E, F, G, HH;
            ulong[] H = new ulong[8] { _H00, _H10, _H20, _H30, _H40, _H50, _H60, _H70};
            ulong[] W = new ulong[80];
            byte[] hash = new byte[48];

            byte[] inputBuffer64Bit = new byte[8];
            byte[] conv32Bit = new byte[4];

            for (int j = 0; j < n; j++)
            {
                // The first 16 schedule words are read big-endian from the block. The rest are
                // expanded from earlier words with Sigma 2 and 3.
                for (int t = 0; t < 80; t++)
                {
                    if (t < 16)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            // Bytes are reversed into the buffer so the little-endian ToUInt64
                            // yields the big-endian word.
                            inputBuffer64Bit[i] = m[(j * 128) + (t * 8) + (7 - i)];
                        }
                        W[t] = BitConverter.ToUInt64(inputBuffer64Bit, 0);
                    }
                    else
                    {
                        W[t] = Sigma(3, W[t - 2]) + W[t - 7] + Sigma(2, W[t - 15]) + W[t - 16];
                    }
                }

                A = H[0];
                B = H[1];
                C = H[2];
                D = H[3];
                E = H[4];
                F = H[5];
                G = H[6];
                HH = H[7];

                // 80 rounds. Each round shifts the eight working variables down by one, and only A
                // and E receive newly computed values.
                for (int t = 0; t < 80; t++)
                {
                    temp1 = HH + Sigma(1, E) + Func(true, E, F, G) + k[t] + W[t];
                    temp2 = Sigma(0, A) + Func(false, A, B, C);

                    HH = G;
                    G = F;
                    F = E;
                    // E must take the old D before D is overwritten, so these assignments must
                    // stay in this order.
                    E = D + temp1;
                    D = C;
                    C = B;
                    B = A;
                    A = temp1 + temp2;
                }

                // Adds this block's result into the running state. Without this feed-forward, each
                // block would discard the previous state.
                H[0] = A + H[0];
                H[1] = B + H[1];
                H[2] = C + H[2];
                H[3] = D + H[3];
                H[4] = E + H[4];
                H[5] = F + H[5];
                H[6] = G + H[6];
                H[7] = HH + H[7];
            }

            // Only H[0]..H[5] are output, 48 bytes, each word written big-endian.
            for (int i = 0; i < 6; i++)
            {
                conv32Bit = BitConverter.GetBytes(H[i]);
                for (int j = 0; j < 8; j++)
                {
                    inputBuffer64Bit[j] = conv32Bit[7 - j];
                }
                Array.Copy(inputBuffer64Bit, 0, hash, i * 8, 8);
            }

            return hash;

        }

        /// <summary>
        /// b true selects the bitwise choice (E picks between F and G). False selects the bitwise
        /// majority of A, B and C.
        /// </summary>
        private static ulong Func(bool b, ulong x, ulong y, ulong z)
        {
            if (b)
            {
                return (x & y) ^ ((~x) & z);
            }
            else
            {
                return (x & y) ^ (x & z) ^ (y & z);
            }
        }

        /// <summary>
        /// Cases 0 and 1 are the round functions for A and E; cases 2 and 3 are the schedule
        /// functions. Each (x &gt;&gt; n | x &lt;&lt; 64-n) pair is a 64-bit rotate right, while
        /// the lone &gt;&gt; terms in cases 2 and 3 are plain shifts. Any other i returns x
        /// unchanged.
        /// </summary>
        private static ulong Sigma(int i, ulong x)
        {
            ulong result;
            switch (i)
            {
                case 0:
                    result = (x >> 28 | x << 36) ^ ((x >> 34) | (x << 30)) ^ ((x >> 39) | (x << 25));
                    break;
                case 1:
                    result = (x >> 14 | x << 50) ^ ((x >> 18) | (x << 46)) ^ ((x >> 41) | (x << 23));
                    break;
                case 2:
                    result = (x >> 1 | x << 63) ^ ((x >> 8) | (x << 56)) ^ (x >> 7);
                    break;
                case 3:
                    result = (x >> 19 | x << 45) ^ ((x >> 61) | (x << 3)) ^ (x >> 6);
                    break;
                default: result = x;
                    break;
            }
            return result;
        }
    }

    /// <summary>
    /// Managed SHA-512. It is identical to SHA384 except for the initial values and the full
    /// eight-word, 64-byte output.
    /// </summary>
    public class SHA512
    {
        /// <summary>
        /// SHA-512 initial hash values.
        /// </summary>
        private const ulong _H00 = 0x6a09e667f3bcc908;
        private const ulong _H10 = 0xbb67ae8584caa73b;
        private const ulong _H20 = 0x3c6ef372fe94f82b;
        private const ulong _H30 = 0xa54ff53a5f1d36f1;
        private const ulong _H40 = 0x510e527fade682d1;
        private const ulong _H50 = 0x9b05688c2b3e6c1f;
        private const ulong _H60 = 0x1f83d9abfb41bd6b;
        private const ulong _H70 = 0x5be0cd19137e2179;

        /// <summary>
        /// A 64-byte digest gives 88 Base64 characters ending in "==".
        /// </summary>
        public static string CalculateHashString(string toHash)
        {
            return Convert.ToBase64String(MessageSHA512(EncodingHelper.StringToAscii(toHash)));
        }

        /// <summary>
        /// Same padding as MessageSHA384; see the worked sizes there.
        /// </summary>
        public static byte[] MessageSHA512(byte[] message)
        {
            int blocks = message.Length >> 7;
            int paddBytes;
            if ((message.Length & 127) < 112)
            {
                blocks++;
                paddBytes = 112;
            }
            else
            {
                blocks += 2;
                paddBytes = 240;
            }

            long bitLength = message.Length << 3;
            byte[] fullMessage, padding, lengthPad;
            byte[] temp;

            padding = new byte[paddBytes - (message.Length & 127)];
            padding[0] = 128;
            for (int i = 1; i < padding.Length; i++)
            {
                padding[i] = 0;
            }

            fullMessage = new byte[blocks * 128];

            Array.Copy(message, 0, fullMessage, 0, message.Length);
            Array.Copy(padding, 0, fullMessage, message.Length, padding.Length);

            temp = BitConverter.GetBytes(bitLength);
            lengthPad = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                if (i < 8)
                {
                    lengthPad[i] = 0;
                }
                else
                {
                    lengthPad[i] = temp[15 - i];
                }
            }

            Array.Copy(lengthPad, 0, fullMessage, message.Length + padding.Length, 16);

            return Hash512(blocks, fullMessage);
        }

        private static byte[] Hash512(int n, byte[] m)
        {
            ulong[] k = {
                         0x428a2f98d728ae22ul, 0x7137449123ef65cdul, 0xb5c0fbcfec4d3b2ful, 0xe9b5dba58189dbbcul, 0x3956c25bf348b538ul,
                         0x59f111f1b605d019ul, 0x923f82a4af194f9bul, 0xab1c5ed5da6d8118ul, 0xd807aa98a3030242ul, 0x12835b0145706fbeul,
                         0x243185be4ee4b28cul, 0x550c7dc3d5ffb4e2ul, 0x72be5d74f27b896ful, 0x80deb1fe3b1696b1ul, 0x9bdc06a725c71235ul,
                         0xc19bf174cf692694ul, 0xe49b69c19ef14ad2ul, 0xefbe4786384f25e3ul, 0x0fc19dc68b8cd5b5ul, 0x240ca1cc77ac9c65ul,
                         0x2de92c6f592b0275ul, 0x4a7484aa6ea6e483ul, 0x5cb0a9dcbd41fbd4ul, 0x76f988da831153b5ul, 0x983e5152ee66dfabul,
                         0xa831c66d2db43210ul, 0xb00327c898fb213ful, 0xbf597fc7beef0ee4ul, 0xc6e00bf33da88fc2ul, 0xd5a79147930aa725ul,
                         0x06ca6351e003826ful, 0x142929670a0e6e70ul, 0x27b70a8546d22ffcul, 0x2e1b21385c26c926ul, 0x4d2c6dfc5ac42aedul,
                         0x53380d139d95b3dful, 0x650a73548baf63deul, 0x766a0abb3c77b2a8ul, 0x81c2c92e47edaee6ul, 0x92722c851482353bul,
                         0xa2bfe8a14cf10364ul, 0xa81a664bbc423001ul, 0xc24b8b70d0f89791ul, 0xc76c51a30654be30ul, 0xd192e819d6ef5218ul,
                         0xd69906245565a910ul, 0xf40e35855771202aul, 0x106aa07032bbd1b8ul, 0x19a4c116b8d2d0c8ul, 0x1e376c085141ab53ul,
                         0x2748774cdf8eeb99ul, 0x34b0bcb5e19b48a8ul, 0x391c0cb3c5c95a63ul, 0x4ed8aa4ae3418acbul, 0x5b9cca4f7763e373ul,
                         0x682e6ff3d6b2b8a3ul, 0x748f82ee5defb2fcul, 0x78a5636f43172f60ul, 0x84c87814a1f0ab72ul, 0x8cc702081a6439ecul,
                         0x90befffa23631e28ul, 0xa4506cebde82bde9ul, 0xbef9a3f7b2c67915ul, 0xc67178f2e372532bul, 0xca273eceea26619cul,
                         0xd186b8c721c0c207ul, 0xeada7dd6cde0eb1eul, 0xf57d4f7fee6ed178ul, 0x06f067aa72176fbaul, 0x0a637dc5a2c898a6ul,
                         0x113f9804bef90daeul, 0x1b710b35131c471bul, 0x28db77f523047d84ul, 0x32caab7b40c72493ul, 0x3c9ebe0a15c9bebcul,
                         0x431d67c49c100d4cul, 0x4cc5d4becb3e42b6ul, 0x597f299cfc657e2aul, 0x5fcb6fab3ad6faecul, 0x6c44198c4a475817ul
                     };

            ulong temp1, temp2, A, B, C, D, E, F, G, HH;
            ulong[] H = new ulong[8] { _H00, _H10, _H20, _H30, _H40, _H50, _H60, _H70};
            ulong[] W = new ulong[80];
            byte[] hash = new byte[64];

            byte[] inputBuffer64Bit = new byte[8];
            byte[] conv32Bit = new byte[4];

            for (int j = 0; j < n; j++)
            {
                for (int t = 0; t < 80; t++)
                {
                    if (t < 16)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            inputBuffer64Bit[i] = m[(j * 128) + (t * 8) + (7 - i)];
                        }
                        W[t] = BitConverter.ToUInt64(inputBuffer64Bit, 0);
                    }
                    else
                    {
                        W[t] = Sigma(3, W[t - 2]) + W[t - 7] + Sigma(2, W[t - 15]) + W[t - 16];
                    }
                }

                A = H[0];
                B = H[1];
                C = H[2];
                D = H[3];
                E = H[4];
                F = H[5];
                G = H[6];
                HH = H[7];

                for (int t = 0; t < 80; t++)
                {
                    temp1 = HH + Sigma(1, E) + Func(true, E, F, G) + k[t] + W[t];
                    temp2 = Sigma(0, A) + Func(false, A, B, C);

                    HH = G;
                    G = F;
                    F = E;
                    E = D + temp1;
                    D = C;
                    C = B;
                    B = A;
                    A = temp1 + temp2;
                }

                H[0] = A + H[0];
                H[1] = B + H[1];
                H[2] = C + H[2];
                H[3] = D + H[3];
                H[4] = E + H[4];
                H[5] = F + H[5];
                H[6] = G + H[6];
                H[7] = HH + H[7];
            }

            // All eight words are output, giving 64 bytes, each word big-endian.
            for (int i = 0; i < 8; i++)
            {
                conv32Bit = BitConverter.GetBytes(H[i]);
                for (int j = 0; j < 8; j++)
                {
                    inputBuffer64Bit[j] = conv32Bit[7 - j];
                }
                Array.Copy(inputBuffer64Bit, 0, hash, i * 8, 8);
            }

            return hash;
        }

        private static ulong Func(bool b, ulong x, ulong y, ulong z)
        {
            if (b)
            {
                return (x & y) ^ ((~x) & z);
            }
            else
            {
                return (x & y) ^ (x & z) ^ (y & z);
            }
        }

        private static ulong Sigma(int i, ulong x)
        {
            ulong result;
            switch (i)
            {
                case 0:
                    result = (x >> 28 | x << 36) ^ ((x >> 34) | (x << 30)) ^ ((x >> 39) | (x << 25));
                    break;
                case 1:
                    result = (x >> 14 | x << 50) ^ ((x >> 18) | (x << 46)) ^ ((x >> 41) | (x << 23));
                    break;
                case 2:
                    result = (x >> 1 | x << 63) ^ ((x >> 8) | (x << 56)) ^ (x >> 7);
                    break;
                case 3:
                    result = (x >> 19 | x << 45) ^ ((x >> 61) | (x << 3)) ^ (x >> 6);
                    break;
                default: result = x;
                    break;
            }
            return result;
        }
    }
}
