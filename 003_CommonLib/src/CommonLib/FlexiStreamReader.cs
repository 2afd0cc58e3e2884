using System;
using System.IO;
using System.Text;

namespace CommonLib
{
	/// <summary>
	/// Provides access to StreamReader with detection on absent BomUtf8
	/// </summary>
	public class FlexiStreamReader : StreamReader
	{
		/// <summary>
		/// A byte order mark, when present, decides the encoding. The fallback provider only
		/// decodes files without one.
		/// </summary>
		public FlexiStreamReader(Stream stream)
			: base(stream, new EncodingProvider(), detectEncodingFromByteOrderMarks: true)
		{
			// nop
		}

		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="path">path to file for read</param>
		public FlexiStreamReader(string path)
			: base(path, new EncodingProvider(), detectEncodingFromByteOrderMarks: true)
		{
			// nop
		}

		/// <summary>
		/// Decodes as strict UTF-8 until the first invalid byte sequence. It then switches to
		/// ANSI (code page 1252) for the rest of the reader's life and retries the same bytes. Text
		/// already decoded stays as UTF-8. Each reader creates its own instance, so a switch never
		/// carries over to another file.
		/// </summary>
		private class EncodingProvider : Encoding
		{
			public EncodingProvider()
			{
				//  We use UTF8 with strict encoding
				m_internalEncoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: true, throwOnInvalidBytes: true);
			}

			private Encoding m_internalEncoding;
			private bool m_useAnsi;

			/// <summary>
			/// Encoding text is not supported; this reader only decodes.
			/// </summary>
			override public int GetByteCount(char[] chars, Int32 index, Int32 count)
			{
				throw new NotImplementedException();
			}

			public override Int32 GetBytes(char[] chars, Int32 charIndex, Int32 charCount, Byte[] bytes, Int32 byteIndex)
			{
				throw new NotImplementedException();
			}

			public override Int32 GetCharCount(Byte[] bytes, Int32 index, Int32 count)
			{
				try
				{
					return m_internalEncoding.GetCharCount(bytes, index, count);
				}
				catch (DecoderFallbackException)
				{
					// A failure after the switch is rethrown rather than switching again.
					if (m_useAnsi)
						throw;

					m_useAnsi = true;
					m_internalEncoding = Encoding.GetEncoding(1252);
					return m_internalEncoding.GetCharCount(bytes, index, count);
				}
			}

			public override Int32 GetChars(Byte[] bytes, Int32 byteIndex, Int32 byteCount, Char[] chars, Int32 charIndex)
			{
				try
				{
					return m_internalEncoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
				}
				catch (DecoderFallbackException)
				{
					if (m_useAnsi)
						throw;

					m_useAnsi = true;
					m_internalEncoding = Encoding.GetEncoding(1252);
					return m_internalEncoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
				}
			}

			public override Int32 GetMaxByteCount(Int32 charCount)
			{
				try
				{
					return m_internalEncoding.GetMaxByteCount(charCount);
				}
				catch (DecoderFallbackException)
				{
					if (m_useAnsi)
						throw;

					m_useAnsi = true;
					m_internalEncoding = Encoding.GetEncoding(1252);
					return m_internalEncoding.GetMaxByteCount(charCount);
				}
			}

			public override Int32 GetMaxCharCount(Int32 byteCount)
			{
				try
				{
					// Up to three bytes the decoder held back from the previous buffer are decoded
					// with these at the switch (see FlexiDecoder).
					return m_internalEncoding.GetMaxCharCount(byteCount + 3);
				}
				catch (DecoderFallbackException)
				{
					if (m_useAnsi)
						throw;

					m_useAnsi = true;
					m_internalEncoding = Encoding.GetEncoding(1252);
					return m_internalEncoding.GetMaxCharCount(byteCount);
				}
			}

			/// <summary>
			/// The reader decodes buffer by buffer through this decoder, which keeps a character split
			/// between two buffers and switches as the methods above do.
			/// </summary>
			public override Decoder GetDecoder() => new FlexiDecoder(this);

			private class FlexiDecoder : Decoder
			{
				private readonly EncodingProvider m_provider;
				private Decoder m_decoder;

				public FlexiDecoder(EncodingProvider provider)
				{
					m_provider = provider;
					m_decoder = provider.m_internalEncoding.GetDecoder();
				}

				/// <summary>
				/// Counts as GetChars would decode, but leaves the decoder as it is.
				/// </summary>
				public override int GetCharCount(byte[] bytes, int index, int count)
				{
					try
					{
						return m_decoder.GetCharCount(bytes, index, count);
					}
					catch (DecoderFallbackException ex)
					{
						if (m_provider.m_useAnsi)
							throw;

						var ansi = Encoding.GetEncoding(1252);
						return ansi.GetCharCount(ex.BytesUnknown, 0, Math.Max(0, -ex.Index)) + ansi.GetCharCount(bytes, index, count);
					}
				}

				public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
				{
					try
					{
						return m_decoder.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
					}
					catch (DecoderFallbackException ex)
					{
						if (m_provider.m_useAnsi)
							throw;

						m_provider.m_useAnsi = true;
						m_provider.m_internalEncoding = Encoding.GetEncoding(1252);
						m_decoder = m_provider.m_internalEncoding.GetDecoder();
						// A negative index marks bytes the UTF-8 decoder held back from the previous
						// buffer; they are decoded first.
						int held = m_provider.m_internalEncoding.GetChars(ex.BytesUnknown, 0, Math.Max(0, -ex.Index), chars, charIndex);
						return held + m_decoder.GetChars(bytes, byteIndex, byteCount, chars, charIndex + held);
					}
				}
			}

			/// <summary>
			/// After reading, this shows whether the fallback was taken.
			/// </summary>
			public Encoding InternalEncoding { get { return m_internalEncoding; } }
		}

		/// <summary>
		/// Returns internal encoding.
		/// </summary>
		public override Encoding CurrentEncoding
		{
			// Shows the fallback only after data has been read. Before that it reports strict
			// UTF-8, or the encoding given by the byte order mark.
			get
			{
				//  Retrieve inner encoding if we are using custom encodingProvider
				return base.CurrentEncoding is EncodingProvider encProvider
					? encProvider.InternalEncoding
					: base.CurrentEncoding;
			}
		}
	}
}
