/*
 * Makes TelbetoException an alias for GluonException in every file of the compilation.
 */
global using TelbetoException = zenmetor.Telbeto.GluonException;
using System;
using zenmetor.Telbeto;

namespace zenmetor.Telbeto
{
    /// <summary>
    /// Details live in _ex, not in the base Exception, so read them through exception; Message
    /// keeps its default text.
    /// </summary>
    public class GluonException : Exception
    {
        private Exception _ex;

        public GluonException(string info)
        {
            _ex = new Exception(info);
        }


        public GluonException(Exception ex)
        {
            _ex = ex;
        }



        public GluonException(string msg, Exception ex)
        {
            _ex = new Exception(msg, ex);
        }

        public Exception exception
        {
            get { return _ex; }
        }
    }
}
