/*
 * Declares existence checks, path resolution and writing a stream to a named file.
 */
using System.IO;

namespace FenviLix.Interface
{
	public interface IFileAccess
	{
		bool Exists(string filename);
		string FullPath(string filename);
		string ReturnFilePath(string filename);
		void WriteStream(string filename, Stream streamIn);
	}
}
