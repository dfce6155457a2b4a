using System;

namespace ValvoVia
{
    /// <summary>
    /// Helpers for Win32 errors.
    /// </summary>
    public static class Win32Helper
    {
        // -----------------------------------------------------------------------------
        //  Text for an error box: the exception's message, or its HRESULT when it has none
        // -----------------------------------------------------------------------------
        public static string GetErrorMessage(Exception ex)
        {
            return !string.IsNullOrEmpty(ex.Message) ? ex.Message : string.Format("0x{0:X8}", ex.HResult);
        }
    }
}
