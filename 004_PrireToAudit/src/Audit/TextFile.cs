/*
 * Bundles a FileStream with a reader or a writer chosen by the access mode passed to Init, and
 * releases them in Dispose.
 */
using System;
namespace PrireTo.Audit
{
	internal struct TextFile : IDisposable
	{
		internal System.IO.FileStream fFile;
		internal System.IO.StreamReader fReader;
		internal System.IO.StreamWriter fWriter;
		internal string fFilename;
		public System.IO.FileStream aFile
		{
			get
			{
				return this.fFile;
			}
		}

		public System.IO.StreamReader Reader
		{
			get
			{
				return this.fReader;
			}
		}

		public System.IO.StreamWriter Writer
		{
			get
			{
				return this.fWriter;
			}
		}

		public string Filename
		{
			get
			{
				return this.fFilename;
			}
		}

		/// <summary>
		/// Write and ReadWrite get only a writer and Read only a reader, both with the system
		/// default encoding; the reader also detects a byte order mark.
		/// </summary>
		internal void Init(System.IO.FileStream fs, System.IO.FileAccess Mode)
		{
			this.fFile = fs;
			if ((Mode == System.IO.FileAccess.ReadWrite) || (Mode == System.IO.FileAccess.Write))
			{
				this.fWriter = new System.IO.StreamWriter(this.fFile, System.Text.Encoding.Default);
			}
			if (Mode == System.IO.FileAccess.Read)
			{
				this.fReader = new System.IO.StreamReader(this.fFile, System.Text.Encoding.Default, true);
			}
		}

		/// <summary>
		/// Flushes the writer before disposing the stream so buffered text reaches the file; since
		/// this is a struct, calling it on a copy clears only that copy's fields.
		/// </summary>
		public void Dispose()
		{
			fWriter?.Flush();
			fFile?.Dispose();
			this.fFile = null;
			this.fWriter = null;
			this.fReader = null;
		}
	}
}
