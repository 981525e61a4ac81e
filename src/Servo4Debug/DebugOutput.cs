/*
 * Routes debug, info, warning, error and fatal messages, exceptions, and labelled lists of result
 * values to level-tagged writers. Public wrappers each pass a fixed DEBUGLEVEL to the private
 * WriteLine or WriteResult, and WriteResult formats its values into one string before handing it
 * to WriteLine. The private writers are marked Conditional("DEBUG"), so the compiler drops calls
 * to them from builds without the DEBUG symbol, while the public wrappers stay callable.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Servo4Debug
{
    public class DebugOutput
    {
        /// <summary>
        /// Members run from OFF to DEBUG, so their integer values 0 to 5 increase with verbosity.
        /// </summary>
        public enum DEBUGLEVEL
        {
            OFF,
            FATAL,
            ERROR,
            WARNING,
            INFO,
            DEBUG
        }

        /// <summary>
        /// Indexed by the enum's integer value, so its order must match DEBUGLEVEL;
        /// (int)DEBUGLEVEL.WARNING is 3, which gives "WARNING".
        /// </summary>
        static readonly string[] DEBUGLEVEL_TEXT = new string[] { "OFF", "FATAL", "ERROR", "WARNING", "INFO", "DEBUG" };

        const DEBUGLEVEL Debuglevel = DEBUGLEVEL.DEBUG;

        [Conditional("DEBUG")]
        static void WriteLine( string message, DEBUGLEVEL level )
        {
        }

        public static void WriteDebug( string message )
        {
            WriteLine( message, DEBUGLEVEL.DEBUG );
        }

        public static void WriteInfo( string message )
        {
            WriteLine( message, DEBUGLEVEL.INFO );
        }

        /// <summary>
        /// Uses the fixed prefix "Exception : "; the call disappears in builds without DEBUG.
        /// </summary>
        public static void WriteException( Exception exception )
        {
            WriteException( "Exception : ", exception );
        }

        [Conditional("DEBUG")]
        static void WriteException( string prefix, Exception exception )
        {
        }

        public static void WriteWarning( string message )
        {
            WriteLine( message, DEBUGLEVEL.WARNING );
        }

        public static void WriteError( string message )
        {
            WriteLine( message, DEBUGLEVEL.ERROR );
        }

        public static void WriteFatal( string message )
        {
            WriteLine( message, DEBUGLEVEL.FATAL );
        }

        /// <summary>
        /// Because of the Conditional attribute, builds without DEBUG skip the string building
        /// below as well as the output.
        /// </summary>
        [Conditional("DEBUG")]
        static void WriteResult( DEBUGLEVEL level, string message, params object[] result )
        {
            StringBuilder fullMessage = new StringBuilder( message );
            fullMessage.Append( " result = " );

            // A params call with a lone null argument arrives here as a null array, not as an
            // array holding null.
            if ( null != result )
            {
                int index = 0;
                foreach ( object o in result )
                {
                    // For the values 5 and null, the result reads "msg result =
                    // <index=0,value=5>,<index=1,value=null>," with the trailing comma included.
                    fullMessage.AppendFormat( "<index={0},value=", index );

                    if ( null != o )
                    {
                        // Append calls the object's ToString; if that throws, the placeholder
                        // stops one bad value from aborting the whole message.
                        try
                        {
                            fullMessage.Append( o );
                        }
                        catch ( Exception )
                        {
                            fullMessage.Append( "<UNKNOWN>" );
                        }
                    }
                    else
                    {
                        fullMessage.Append( "null" );
                    }

                    fullMessage.Append( ">," );
                    index++;
                }
            }
            else
            {
                fullMessage.Append( "<UNKNOWN>," );
            }

            WriteLine( fullMessage.ToString(), level );
        }

        /// <summary>
        /// Each WriteResult wrapper differs only in the level it passes.
        /// </summary>
        public static void WriteResultDebug( string message, params object[] result )
        {
            WriteResult( DEBUGLEVEL.DEBUG, message, result );
        }

        public static void WriteResultInfo( string message, params object[] result )
        {
            WriteResult( DEBUGLEVEL.INFO, message, result );
        }

        public static void WriteResultWarning( string message, params object[] result )
        {
            WriteResult( DEBUGLEVEL.WARNING, message, result );
        }

        public static void WriteResultError( string message, params object[] result )
        {
            WriteResult( DEBUGLEVEL.ERROR, message, result );
        }

        public static void WriteResultFatal( string message, params object[] result )
        {
            WriteResult( DEBUGLEVEL.FATAL, message, result );
        }
    }
}
