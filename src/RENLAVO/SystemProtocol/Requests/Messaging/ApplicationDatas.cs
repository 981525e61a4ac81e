/*
 * Carries the result of encoding or decoding one messaging request. When encoding, the request
 * classes set Datas to the frame bytes; when decoding, they set Objects to the parsed values.
 * Success, ErrorMessage and ErrorCode report failure.
 */
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    class ApplicationDatas
    {
        public const String BAD_RESULT_SIZE = "Bad result size";
        public const String NOT_ENOUGH_ARGUMENTS = "Not enough arguments";

        /// <summary>
        /// These defaults make a fresh instance read as a failure, with an empty message, code -1
        /// and no data, until a request sets them.
        /// </summary>
        private bool success = false;
        private String errorMessage = "";
        private int errorCode = -1;
        private byte[] datas = null;
        private object[] objects = null;

        public object[] Objects
        {
            get { return objects; }
            set { objects = value; }
        }
        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public String ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public byte[] Datas
        {
            get { return datas; }
            set { datas = value; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }
    }
}
