using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Transport
{
	/// <summary>
	/// Crypt system, symmetric stream cipher with a 32 byte key and a 12 byte nonce
	/// </summary>
	public sealed class Salsa20Cipher
	{
		/// <summary>
		/// constant
		/// </summary>
		static readonly byte[] sigma ;
		/// <summary>
		/// default nonce
		/// </summary>
		static readonly byte[] defaultNonce ;


		/// <summary>
		/// cipher state: constants, key, block counter and nonce
		/// </summary>
		uint[] state ;

		/// <summary>
		/// available is the amount of keystream bytes left over from the last block,
		/// position is an index into the keystream array
		/// </summary>
		int available ;
		/// <summary>
		/// available is 0 whenever the keystream is used up or reset. The next byte then makes a
		/// fresh block, so position is only read while available is above zero.
		/// </summary>
		int position ;

		/// <summary>
		/// bytes not yet used from the last block operation
		/// </summary>
		byte[] keystream = new byte[64] ;

		/// <summary>
		/// Constructs a new instance with the specified key and nonce
		/// </summary>
		/// <param name="key">32 byte cryptographically random key</param>
		/// <param name="nonce">12 byte nonce</param>
		/// <param name="counter">block counter</param>
		public Salsa20Cipher(byte[] key, byte[] nonce, uint counter)
		{
			// The state array must exist before InitializeState, which only fills it.
			state = new uint[16] ;
			this.InitializeState(key, nonce, counter) ;
		}


		/// <summary>
		/// Constructs a new instance with the specified key and nonce
		/// does a cryptographically secure hash with the given key to get a 32 byte key
		/// </summary>
		/// <param name="key"></param>
		/// <param name="nonce"></param>
		/// <param name="counter"></param>
		public Salsa20Cipher(string key, string nonce, uint counter)
		{
			state = new uint[16] ;
			// SHA-256 always yields 32 bytes, so any key string, short or long, passes the key
			// length check.
			byte[] keyBytes = HashKey(key) ;
			// Only the first 12 characters of the nonce string count; see BuildNonce.
			byte[] nonceBytes = BuildNonce(nonce) ;
			this.InitializeState(keyBytes, nonceBytes, counter) ;
		}


		/// <summary>
		/// uses a block counter of 0
		/// </summary>
		/// <param name="key"></param>
		/// <param name="nonce"></param>
		public Salsa20Cipher(string key, string nonce) : this(key, nonce, 0)
		{
		}


		/// <summary>
		/// for the key uses a cryptographically secure hash with the key string, for the nonce the default nonce
		/// </summary>
		/// <param name="key"></param>
		public Salsa20Cipher(string key)
		{
			state = new uint[16] ;
			byte[] keyBytes = HashKey(key) ;
			// These are the same bytes BuildNonce gives for an empty or null string. So this
			// matches the two-string constructor with an empty nonce and counter 0.
			this.InitializeState(keyBytes, defaultNonce, 0) ;
		}

		/// <summary>
		/// for the nonce uses the default nonce
		/// </summary>
		/// <param name="key"></param>
		public Salsa20Cipher(byte[] key)
		{
			state = new uint[16] ;
			this.InitializeState(key, defaultNonce, 0) ;
		}


		/// <summary>
		/// Resets the instance
		/// </summary>
		/// <param name="key">32 byte cryptographically random key</param>
		/// <param name="nonce">12 byte nonce</param>
		/// <param name="counter">block counter</param>
		public void InitializeState(byte[] key, byte[] nonce, uint counter)
		{
			// Only the first 32 key bytes and 12 nonce bytes are read. Longer arrays are accepted
			// and the rest is ignored.
			if (key == null || key.Length < 32)
			{
				throw new ArgumentException("Key must be at least 32 bytes") ;
			}

			if (nonce == null || nonce.Length < 12)
			{
				throw new ArgumentException("Nonce must be at least 12 bytes") ;
			}

			// State layout: words 0-3 hold the 16-byte constant, 4-11 the key, 12 the block
			// counter and 13-15 the nonce, all read little-endian.
			state[0] = ReadUInt32(sigma, 0) ;
			state[1] = ReadUInt32(sigma, 4) ;
			state[2] = ReadUInt32(sigma, 8) ;
			state[3] = ReadUInt32(sigma, 12) ;

			state[4] = ReadUInt32(key, 0) ;
			state[5] = ReadUInt32(key, 4) ;
			state[6] = ReadUInt32(key, 8) ;
			state[7] = ReadUInt32(key, 12) ;
			state[8] = ReadUInt32(key, 16) ;
			state[9] = ReadUInt32(key, 20) ;
			state[10] = ReadUInt32(key, 24) ;
			state[11] = ReadUInt32(key, 28) ;

			// Starting at counter n skips the first n blocks. Counter 2 begins at keystream byte
			// 128 of a stream started at 0.
			state[12] = counter ;
			state[13] = ReadUInt32(nonce, 0) ;
			state[14] = ReadUInt32(nonce, 4) ;
			state[15] = ReadUInt32(nonce, 8) ;

			// Leftover keystream is dropped, so the next byte starts a new block from this
			// counter. Re-initialising with the same values replays the stream from its start.
			available = 0 ;
			position = 0 ;
		}

		/// <summary>
		/// does a cryptographically secure hash with the given key to get a 32 byte key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static byte[] HashKey(string key)
		{
			if (key == null)
			{
				// A null key hashes the same as an empty string.
				key = "" ;
			}

			using (var sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(key)) ;
			}
		}

		/// <summary>
		/// pads the given string with a salt and takes the first 12 characters as the nonce
		/// </summary>
		/// <param name="nonce"></param>
		/// <returns></returns>
		public static byte[] BuildNonce(string nonce)
		{
			if (nonce == null)
			{
				nonce = "" ;
			}

			// salt
			nonce += "REPLACE_WITH_YOUR_SALT_VALUE" ;
			// The appended suffix makes the string longer than 12 characters, so Substring never
			// throws. Nonce strings that share their first 12 characters give the same bytes.
			nonce = nonce.Substring(0, 12) ;
			// Encoding.ASCII gives one byte per character and replaces non-ASCII characters with
			// '?', so the result is always 12 bytes.
			return Encoding.ASCII.GetBytes(nonce) ;
		}


		/// <summary>
		/// generate a 12 byte cryptos secure random
		/// </summary>
		/// <returns></returns>
		public static byte[] GenerateNonce()
		{
            return RandomNumberGenerator.GetBytes(12);
		}

		/// <summary>
		/// Encrypts/decrypts a single byte
		/// </summary>
		/// <param name="input">Input byte</param>
		/// <returns></returns>
		public byte Crypt(int input)
		{
			// The cast keeps only the low 8 bits, so 300 is treated as 44.
			return this.CryptByte((byte) input) ;
		}

		/// <summary>
		/// XORs a byte with the keystream
		/// </summary>
		/// <param name="input">Input byte</param>
		/// <returns></returns>
		public byte Crypt(byte input)
		{
			return this.CryptByte(input) ;
		}


		/// <summary>
		/// Encrypts/decrypts an entity of bytes
		/// </summary>
		/// <param name="output">Output array</param>
		/// <param name="input">Input array</param>
		public void XorStream(ref byte[] output, ref byte[] input)
		{
			// output must be at least as long as input. Neither array is replaced, despite ref.
			this.XorStream(ref output, ref input, input.Length) ;
		}


		/// <summary>
		/// Encrypts/decrypts an entity of bytes
		/// </summary>
		/// <param name="output">Output array</param>
		/// <param name="input">Input array</param>
		/// <param name="count">Number of bytes to process</param>
		public void XorStream(ref byte[] output, ref byte[] input, int count)
		{
			// Encryption and decryption are the same XOR. The keystream carries on across calls,
			// so a message split over several calls gives the same bytes as one call.
			for (int i = 0 ;i < count ;i++)
			{
				output[i] = this.CryptByte(input[i]) ;
			}
		}


		/// <summary>
		/// Encrypts/decrypts an entity of bytes
		/// </summary>
		/// <param name="output">Output array</param>
		/// <param name="input">Input array</param>
		/// <param name="inputOffset">Offset in the input array</param>
		/// <param name="count">Number of bytes to process</param>
		public void XorStreamRange(ref byte[] output, ref byte[] input, int inputOffset, int count)
		{
			for (int i = 0 ;i < count ;i++)
			{
				// Output is always written from index 0, whatever inputOffset is.
				output[i] = this.CryptByte(input[inputOffset + i]) ;
			}
		}

		/// <summary>
		/// XORs a byte with the keystream, generating a new block when needed
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public byte CryptByte(byte input)
		{
			// A new block is made only when all 64 bytes of the last one are spent. NextBlock has
			// already moved the counter on.
			if (available == 0)
			{
				this.NextBlock() ;
				available = 64 ;
				position = 0 ;
			}

			byte key = keystream[position] ;
			position++ ;
			available-- ;
			return (byte)(input ^ key) ;
		}

		/// <summary>
		/// Generates the next 64 byte keystream block and advances the block counter
		/// </summary>
		private void NextBlock()
		{
			// The rounds work on a copy because the untouched state words are added back
			// afterwards.
			uint[] working = new uint[16] ;

			for (int i = 0 ;i < 16 ;i++)
			{
				working[i] = state[i] ;
			}

			// Each pass is a column round then a diagonal round, so 10 passes give 20 rounds.
			for (int round = 0 ;round < 10 ;round++)
			{
				QuarterRound(working, 0, 4, 8, 12) ;
				QuarterRound(working, 1, 5, 9, 13) ;
				QuarterRound(working, 2, 6, 10, 14) ;
				QuarterRound(working, 3, 7, 11, 15) ;
				QuarterRound(working, 0, 5, 10, 15) ;
				QuarterRound(working, 1, 6, 11, 12) ;
				QuarterRound(working, 2, 7, 8, 13) ;
				QuarterRound(working, 3, 4, 9, 14) ;
			}

			for (int i = 0 ;i < 16 ;i++)
			{
				// Each output word is the round result plus the matching state word, modulo 2^32.
				// Word i is stored little-endian at bytes 4i to 4i+3.
				WriteUInt32(keystream, Add(working[i], state[i]), 4 * i) ;
			}

			// counter++ with carry into the following words
			state[12] = Increment(state[12]) ;
			if (state[12] == 0)
			{
				state[13] = Increment(state[13]) ;
				if (state[13] == 0)
				{
					state[14] = Increment(state[14]) ;
					if (state[14] == 0)
					{
						state[15] = Increment(state[15]) ;
					}
				}
			}
		}

		/// <summary>
		/// bitwise rotate left
		/// </summary>
		/// <param name="value"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static uint RotateLeft(uint value, int count)
		{
			// Called here only with counts 7, 8, 12 and 16. C# masks a uint shift count to 5 bits.
			return (value << count) | (value >> (32 - count)) ;
		}

		/// <summary>
		/// bitwise (^)
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
		public static uint Xor(uint left, uint right)
		{
			return (left ^ right) ;
		}

		/// <summary>
		/// bitwise (+)
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns></returns>
		public static uint Add(uint left, uint right)
		{
			// The rounds rely on this sum wrapping modulo 2^32, so 0xFFFFFFFF + 2 gives 1.
			return (left + right) ;
		}

		/// <summary>
		/// increment by one
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static uint Increment(uint value)
		{
			return (value + 1) ;
		}

		/// <summary>
		/// Essentially the ChaCha quarter round algoritm, only 32bit ints are more efficient on x86, so we'll use them instead
		/// </summary>
		public static void QuarterRound(uint[] x, uint a, uint b, uint c, uint d)
		{
			// Each step uses the word the step before just changed, so the order of the eight
			// lines is fixed.
			x[a] = Add(x[a], x[b]) ;
			x[d] = RotateLeft(Xor(x[d], x[a]), 16) ;

			x[c] = Add(x[c], x[d]) ;
			x[b] = RotateLeft(Xor(x[b], x[c]), 12) ;

			x[a] = Add(x[a], x[b]) ;
			x[d] = RotateLeft(Xor(x[d], x[a]), 8) ;

			x[c] = Add(x[c], x[d]) ;
			x[b] = RotateLeft(Xor(x[b], x[c]), 7) ;
		}

		/// <summary>
		/// little-endian byte converter
		/// </summary>
		/// <param name="input"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		public static uint ReadUInt32(byte[] input, int offset)
		{
			// Bytes 01 02 03 04 give 0x04030201. The bytes up to offset + 3 must be inside the
			// array.
			return (uint)(input[offset] | (input[offset + 1] << 8) | (input[offset + 2] << 16) | (input[offset + 3] << 24)) ;
		}

		/// <summary>
		/// little-endian uint to byte converter
		/// </summary>
		/// <param name="output"></param>
		/// <param name="input"></param>
		/// <param name="outputOffset"></param>
		public static void WriteUInt32(byte[] output, uint input, int outputOffset)
		{
			// This is the inverse of ReadUInt32: 0x04030201 is written as 01 02 03 04.
			output[outputOffset] = (byte) input ;
			output[outputOffset + 1] = (byte) (input >> 8) ;
			output[outputOffset + 2] = (byte) (input >> 16) ;
			output[outputOffset + 3] = (byte) (input >> 24) ;
		}


		/// <summary>
		/// run a test of this cipher
		/// </summary>
		public static void RunDemo()
		{
			string text = "String of the items we are sending for encoding seems to work well.";
			byte[] plain = System.Text.Encoding.UTF8.GetBytes(text);

			byte[] encrypted = new byte[plain.Length];
			byte[] decrypted = new byte[plain.Length];

			// Encoder and decoder share the key string, the default nonce and counter 0, so they
			// produce the same keystream.
			Salsa20Cipher encoder = new Salsa20Cipher("key string");
			encoder.XorStream(ref encrypted, ref plain);

			Salsa20Cipher decoder = new Salsa20Cipher("key string");

			decoder.XorStream(ref decrypted, ref encrypted);

			Console.WriteLine(System.Text.Encoding.UTF8.GetString(decrypted));

			// A fresh instance is needed because the decoder's keystream position has already
			// moved past these bytes.
			Salsa20Cipher byteDecoder = new Salsa20Cipher("key string");

			StringBuilder sb = new StringBuilder();

			for (int i = 0 ;i < encrypted.Length ;i++)
			{
				byte value = byteDecoder.Crypt(encrypted[i]);
				// Casting each byte to char rebuilds the text only because the sample is ASCII.
				sb.Append((char)value);
			}

			Console.WriteLine(sb.ToString());

			byte[] key = HashKey("key string");
			byte[] nonce = GenerateNonce();

			// Both sides need the same random nonce, so it has to travel with the ciphertext to a
			// separate decoder.
			Salsa20Cipher nonceEncoder = new Salsa20Cipher(key, nonce, 0);
			Salsa20Cipher nonceDecoder = new Salsa20Cipher(key, nonce, 0);

			byte[] nonceEncrypted = new byte[plain.Length];
			byte[] nonceDecrypted = new byte[plain.Length];
			nonceEncoder.XorStream(ref nonceEncrypted, ref plain);
			nonceDecoder.XorStream(ref nonceDecrypted, ref nonceEncrypted);

			Console.WriteLine("To 400+ places, cos i defined the globals to 400+ places:\n" + System.Text.Encoding.UTF8.GetString(nonceDecrypted));
		}


		static Salsa20Cipher()
		{
			// The static constructor runs before any instance exists, so InitializeState always
			// finds sigma and defaultNonce set. sigma is 16 bytes, read as four words.
			sigma = Encoding.ASCII.GetBytes("expand 32-byte k");
			defaultNonce = Encoding.ASCII.GetBytes("REPLACE_WITH_YOUR_SALT_VALUE".Substring(0, 12));
		}
	}
}
