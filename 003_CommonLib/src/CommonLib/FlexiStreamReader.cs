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
		/// Encoding.Default for the rest of the reader's life and retries the same bytes. Text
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
					m_internalEncoding = Encoding.Default;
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
					m_internalEncoding = Encoding.Default;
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
					m_internalEncoding = Encoding.Default;
					return m_internalEncoding.GetMaxByteCount(charCount);
				}
			}

			public override Int32 GetMaxCharCount(Int32 byteCount)
			{
				try
				{
					return m_internalEncoding.GetMaxCharCount(byteCount);
				}
				catch (DecoderFallbackException)
				{
					if (m_useAnsi)
						throw;

					m_useAnsi = true;
					m_internalEncoding = Encoding.Default;
					return m_internalEncoding.GetMaxCharCount(byteCount);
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
