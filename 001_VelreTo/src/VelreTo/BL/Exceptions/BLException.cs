/*
 * Exception that carries an integer ErrorCode with its message; the code is 0 unless a constructor
 * sets it, and only the declaring assembly can change it afterwards.
 */
using System;

namespace VelreTo.BL.Exceptions
{
    public class BLException : Exception
    {
        public int ErrorCode
        {
            get;
            internal set;
        }

        public BLException()
        {
            ErrorCode = 0;
        }

        public BLException(int code, string msg) : base(msg)
        {
            ErrorCode = code;
        }

        public BLException(int code)
        {
            ErrorCode = code;
        }


        /// <summary>
        /// ErrorCode keeps its default of 0 here, as with the parameterless constructor.
        /// </summary>
        public BLException(string msg) : base(msg) { }

    }
}
