/*
 * Defines the service exception hierarchy and a contract for writing bytes. Every exception type
 * derives from CylarioServiceException, so one catch of the base type handles all of them, while a
 * catch of a subclass can read the host, file, directory or limit it carries. Each subclass stores
 * that extra value in a get-only property set in its constructors. Each also offers a pair of
 * constructors, with and without an inner exception, that pass message and inner on to Exception.
 * IFileStorageWriter stands apart from the exceptions and returns a bool from each write.
 */
using System;
using Cylario.Core.Model;

namespace Cylario.Core.Interfaces
{
    /// <summary>
    /// Root of the hierarchy; its three constructors pass straight to Exception, so Message and
    /// InnerException behave exactly as in the base class.
    /// </summary>
    public class CylarioServiceException : Exception
    {
        /// <summary>
        /// The parameterless form leaves Message at the default text that Exception supplies.
        /// </summary>
        public CylarioServiceException()
        {
        }

        public CylarioServiceException(string message)
            : base(message)
        {
        }

        public CylarioServiceException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Carries the host string passed in; the constructor stores it as given, with no null or
    /// format check.
    /// </summary>
    public class CylarioServiceCouldNotConnectException : CylarioServiceException
    {
        public string Host { get; }

        public CylarioServiceCouldNotConnectException(string host, string message)
            : base(message)
        {
            Host = host;
        }

        public CylarioServiceCouldNotConnectException(string host, string message, Exception inner)
            : base(message, inner)
        {
            Host = host;
        }
    }
    
    public class CylarioServiceFileUploadException : CylarioServiceException
    {
        /// <summary>
        /// Like the other File, Directory and Host properties in this hierarchy, this keeps the
        /// exact string handed to the constructor and cannot be changed afterwards.
        /// </summary>
        public string File { get; }

        public CylarioServiceFileUploadException(string file, string message)
            : base(message)
        {
            File = file;
        }

        public CylarioServiceFileUploadException(string file, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
        }
    }
    
    public class CylarioServiceFileDownloadException : CylarioServiceException
    {
        public string File { get; }

        public CylarioServiceFileDownloadException(string file, string message)
            : base(message)
        {
            File = file;
        }

        public CylarioServiceFileDownloadException(string file, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
        }
    }
    
    public class CylarioServiceFileAlreadyExistException : CylarioServiceException
    {
        public string File { get; }

        public CylarioServiceFileAlreadyExistException(string file, string message)
            : base(message)
        {
            File = file;
        }

        public CylarioServiceFileAlreadyExistException(string file, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
        }
    }
    
    public class CylarioServiceFileDoesNotExistException : CylarioServiceException
    {
        public string File { get; }

        public CylarioServiceFileDoesNotExistException(string file, string message)
            : base(message)
        {
            File = file;
        }

        public CylarioServiceFileDoesNotExistException(string file, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
        }
    }

    public class CylarioServiceFileDeleteException : CylarioServiceException
    {
        public string File { get; }

        public CylarioServiceFileDeleteException(string file, string message)
            : base(message)
        {
            File = file;
        }

        public CylarioServiceFileDeleteException(string file, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
        }
    }
    
    /// <summary>
    /// The only exception here with two extra values; Limit is a string rather than a number, so
    /// the caller decides how the limit is written.
    /// </summary>
    public class CylarioServiceFileLimitException : CylarioServiceException
    {
        public string File { get; }
        
        public string Limit { get; }
        
        public CylarioServiceFileLimitException(string file, string limit, string message)
            : base(message)
        {
            File = file;
            Limit = limit;
        }

        public CylarioServiceFileLimitException(string file, string limit, string message, Exception inner)
            : base(message, inner)
        {
            File = file;
            Limit = limit;
        }
    }

    /// <summary>
    /// Has the same Host shape as the connect exception but is a separate subclass, so handlers can
    /// tell the two apart only by catching the specific type.
    /// </summary>
    public class CylarioServiceUnauthorizedException : CylarioServiceException
    {
        public string Host { get; }

        public CylarioServiceUnauthorizedException(string host, string message)
            : base(message)
        {
            Host = host;
        }

        public CylarioServiceUnauthorizedException(string host, string message, Exception inner)
            : base(message, inner)
        {
            Host = host;
        }
    }
    
    /// <summary>
    /// Shaped exactly like the directory change exception below; only the type tells a create
    /// failure from a change failure.
    /// </summary>
    public class CylarioServiceDestinationDirectoryCreateException : CylarioServiceException
    {
        public string Directory { get; }

        public CylarioServiceDestinationDirectoryCreateException(string directory, string message)
            : base(message)
        {
            Directory = directory;
        }

        public CylarioServiceDestinationDirectoryCreateException(string directory, string message, Exception inner)
            : base(message, inner)
        {
            Directory = directory;
        }
    }
    
    public class CylarioServiceDestinationDirectoryChangeException : CylarioServiceException
    {
        public string Directory { get; }

        public CylarioServiceDestinationDirectoryChangeException(string directory, string message)
            : base(message)
        {
            Directory = directory;
        }

        public CylarioServiceDestinationDirectoryChangeException(string directory, string message, Exception inner)
            : base(message, inner)
        {
            Directory = directory;
        }
    }

    /// <summary>
    /// Both methods take the length as long, while the offset in WriteBytesToFile is an int.
    /// </summary>
    public interface IFileStorageWriter
    {
        // Write a byte array to a file
        bool WriteAllBytesToFile(string path, byte[] bytes, long length);

        // Write a portion of a byte array to a file, at an offset
        bool WriteBytesToFile(string path, byte[] bytes, int offset, long length);
    }
}
