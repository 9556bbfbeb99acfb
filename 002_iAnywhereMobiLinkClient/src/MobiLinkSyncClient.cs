namespace iAnywhere.MobiLink.Client
{
    public enum DBSC_ShutdownType
    {
	/// <summary>
	/// These numeric values are part of the shared definitions, so renumbering any member here
	/// breaks agreement with the other side.
	/// </summary>
	DBSC_SHUTDOWN_ON_EMPTY_QUEUE = 1,
	DBSC_SHUTDOWN_CLEANLY        = 2
    };
    
    
    public enum DBSC_StartType
    {
	DBSC_SS_STARTED         = 1,
	DBSC_SS_ALREADY_RUNNING = 2
    };
    
    public enum DBSC_CancelRet
    {
	DBSC_CANCEL_OK_QUEUED = 1,
	DBSC_CANCEL_OK_ACTIVE = 2,
	DBSC_CANCEL_FAILED    = 3
    };
    
    
    public enum DBSC_GetEventRet
    {
	DBSC_GETEVENT_OK        = 1,
	DBSC_GETEVENT_TIMED_OUT = 2,
	DBSC_GETEVENT_FAILED    = 3
    };
    
    public enum DBSC_ErrorType
    {
	/// <summary>
	/// Success is 1, not 0, so a default-initialized DBSC_ErrorType or DBSC_ErrorInfo holds a value
	/// that names no error at all, not "OK".
	/// </summary>
	DBSC_ERR_OK                         = 1,
	DBSC_ERR_NOT_INITIALIZED            = 2,
	DBSC_ERR_ALREADY_INITIALIZED        = 3, 
	DBSC_ERR_NOT_CONNECTED              = 4,
	DBSC_ERR_CANT_RESOLVE_HOST          = 5,
	DBSC_ERR_CONNECT_FAILED             = 6,
	DBSC_ERR_INITIALIZING_TCP_LAYER     = 7,
	DBSC_ERR_ALREADY_CONNECTED          = 8,
	DBSC_ERR_PROTOCOL_ERROR             = 9,
	DBSC_ERR_CONNECTION_REJECTED        = 10,
	DBSC_ERR_TIMED_OUT                  = 11,
	DBSC_ERR_STILL_CONNECTED            = 12,
	/// <summary>
	/// Codes 13 and 19 are not assigned; casting either of them to this enum still succeeds but
	/// matches no named member.
	/// </summary>
	DBSC_ERR_SYNC_NOT_CANCELED          = 14,
	DBSC_ERR_INVALID_VALUE              = 15,
	DBSC_ERR_INVALID_PROP_NAME          = 16,
	DBSC_ERR_VALUE_TOO_LONG             = 17,
	DBSC_ERR_SERVER_SIDE_ERROR          = 18,
	DBSC_ERR_CREATE_PROCESS_FAILED      = 20,
	DBSC_ERR_READ_FAILED                = 21,
	DBSC_ERR_WRITE_FAILED               = 22,
	DBSC_ERR_NO_SERVER_RESPONSE         = 23,
	DBSC_ERR_UID_OR_PWD_TOO_LONG        = 24,
	DBSC_ERR_UID_OR_PWD_NOT_VALID       = 25,
	DBSC_ERR_INVALID_PARAMETER          = 26,
	DBSC_ERR_WAIT_FAILED                = 27,
	DBSC_ERR_SHUTDOWN_NOT_CALLED        = 28,
	DBSC_ERR_NO_SYNC_ACK                = 29,
        DBSC_ERR_ACTIVE_SYNC_NOT_CANCELED   = 30,
        DBSC_ERR_DEAD_SERVER                = 31
    };

    public enum DBSC_EventType
    {
	DBSC_EVENTTYPE_ERROR_MSG        = 1,
	DBSC_EVENTTYPE_WARNING_MSG      = 2,
	DBSC_EVENTTYPE_INFO_MSG         = 3,
	DBSC_EVENTTYPE_PROGRESS_INDEX   = 4,
	DBSC_EVENTTYPE_PROGRESS_TEXT    = 5,
	DBSC_EVENTTYPE_TITLE            = 6,
	DBSC_EVENTTYPE_SYNC_START       = 7,
	DBSC_EVENTTYPE_SYNC_DONE        = 8,
        /// <summary>
        /// Code 9 is not assigned, so a range check over the public event codes must not assume
        /// they are contiguous.
        /// </summary>
        DBSC_EVENTTYPE_ML_CONNECT       = 10,
        DBSC_EVENTTYPE_UPLOAD_COMMITTED   = 11,
        DBSC_EVENTTYPE_DOWNLOAD_COMMITTED = 12,
	/// <summary>
	/// UNKNOWN and FIRST_INTERNAL share the value 1000, so a switch over this enum cannot list
	/// both, and parsing 1000 back to a name may yield either one.
	/// </summary>
	DBSC_EVENTTYPE_UNKNOWN          = 1000,
	/// <summary>
	/// Codes from 1000 up mark internal events, so a check of "type &gt;=
	/// DBSC_EVENTTYPE_FIRST_INTERNAL" separates them from the public codes 1 through 12.
	/// </summary>
	DBSC_EVENTTYPE_FIRST_INTERNAL   = 1000,
	DBSC_EVENTTYPE_INVALID          = 1001,
	DBSC_EVENTTYPE_PING             = 1002,
	DBSC_EVENTTYPE_HELLO            = 1003,
	DBSC_EVENTTYPE_CANCEL           = 1004,
	DBSC_EVENTTYPE_AUTH             = 1005,
	DBSC_EVENTTYPE_SYNC_ACK         = 1006,
	DBSC_EVENTTYPE_SHUTDOWN_ACK     = 1007,
	DBSC_EVENTTYPE_SHUTTING_DOWN    = 1008,
	DBSC_EVENTTYPE_PID              = 1009
    };

    /// <summary>
    /// A default DBSC_Event has type 0, which matches no member, and null strings; readers should
    /// test type before they use str1, str2, val1 or val2.
    /// </summary>
    public struct DBSC_Event
    {
	public uint hdl;
	public DBSC_EventType type;

	// Meaning of str1 and str2 depend on type.
	// Common meanings:
        //   ERROR_MSG    str1 = source          str2 = message
        //   WARNING_MSG  str1 = source          str2 = message
        //   INFO_MSG     str1 = source          str2 = message
        //   PROGRESS_INDEX str1 = source        str2 = index as text "1", "2", etc
        //   PROGRESS_TEXT str1 = source         str2 = progress text
        //   TITLE         str1 = new title
        //   SYNC_START   str1 = sync id         str2 = version name
        //   SYNC_DONE    str1 = sync id         str2 = version name
        //   ML_CONNECT   str1 = last ML version str2 = last ML IP addr
        public string str1;
	public string str2;

	// Meaning of val1 and val2 depend on type.
	// Common meanings:
        //   ERROR_MSG     val1 = source value     val2 = message value
        //   WARNING_MSG   val1 = source value     val2 = message value
        //   INFO_MSG      val1 = source value     val2 = message value
        //   PROGRESS_TEXT val1 = source value     val2 = text value
        //   PROGRESS_INDEX val1 = source value    val2 index
        //    
        //    SYNC_START   val1 = sync type        val2 = 0
        //    SYNC_DONE    val1 = sync result code val2 = 0  where sync result types are:
        //         0: MLSS_SYNC_RESULT_SUCCESS
        //         1: MLSS_SYNC_RESULT_INVALID_LICENSE_OR_COMBINATION
        //         2: MLSS_SYNC_RESULT_FAILED_CONNECT
        //         3: MLSS_SYNC_RESULT_FAILED_DURING_SYNC
        //         4: MLSS_SYNC_RESULT_STOPPED_BY_SHUTDOWN
        //         5: MLSS_SYNC_RESULT_AUTHENTICATION_FAILED
        //         6: MLSS_SYNC_RESULT_UPLOAD_COMMITTED_NOT_DOWNLOADED
        //
        //   ML_CONNECT     val1 = number of connections after connect
        //                  val2 = 0 to disconnect, 1 to connect
        //
        //   if type == 6, i.e. a title event,  
        //      for ASA 
        //           str1 = new main title
        //           str2 = new sub title str2
        //      for UL
        //           str1 = new title without rescale
        //           str2 = new scale factor
	public int val1;
	/// <summary>
	/// For PROGRESS_INDEX the index comes both here and as decimal text in str2, so the two should
	/// agree.
	/// </summary>
	public int val2;
    };

    public struct DBSC_ErrorInfo
    {
	public DBSC_ErrorType type;
	public string str1;
	public string str2;
	public int val1;
	public int val2;
	public uint hdl1;
    };
}
