  /*
   * Adapts a Gng server connection to the GServer base class. It connects with an encoded
   * password, loads the active media channels and opens a PLC push channel, and a Dispatcher turns
   * the incoming PLC actions into the base class's events. Outgoing work either sends actions
   * through the PLC or runs queries through a data set and a data packet, and rows from the Events
   * and EventData tables are decoded into GDataBase objects. The server, PLC and dispatcher fields
   * are shared state, and the public send and query methods return a failure value while the
   * server or PLC is missing or Connected is false. A lost connection reported by the PLC callback
   * tears everything down without unsubscribing, and Dispose releases the PLC, the connection and
   * the media player flag.
   */
  using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using ALVEZO.Ellevia.Actions;
using ALVEZO.Ellevia.Actions.System;
using ALVEZO.Ellevia.Actions.Logistic;
using ALVEZO.Ellevia.PLC;
using ALVEZO.Ellevia.Wrapper.DBI;
using ALVEZO.Ellevia.Wrapper.MediaPlayer;
using Enums = ALVEZO.Ellevia.PLC.Enums;

namespace Integration.Velrodex.Common.Gng
{
    public class GngGCoreServer : GServer
    {
        /// <summary>
        /// Connection object, created lazily in ConnectToServer. It is disposed and set to null
        /// after a refused connect and on every disconnect, so null means there is no usable
        /// connection.
        /// </summary>
        private GngServer _gngServer;
        /// <summary>
        /// PLC push channel, created from the server only after a successful connect. While it is
        /// null, no actions can be sent or received.
        /// </summary>
        private GngPLCWrapper _gngPlc;
        /// <summary>
        /// Only CreatePlc assigns this, replacing any earlier instance. DestroyPlc leaves it in
        /// place, so the old dispatcher remains set after a disconnect until the next CreatePlc.
        /// </summary>
        private Dispatcher _gngActionDispatcher;

        /// <summary>
        /// Public entry point that fixes the server type to GType.Gng. The protected overload lets
        /// derived classes pass another type.
        /// </summary>
        public GngGCoreServer(IntPtr appHandle, string address, string userName, string password) : this(GType.Gng, appHandle, address, userName, password)
        {
        }

        protected GngGCoreServer(GType type, IntPtr appHandle, string address, string userName, string password) : base(type, address, userName, password)
        {
            // The media player flag is set before the connection thread starts. Dispose clears it
            // again.
            GngInitializeMediaPlayer.Initialize(appHandle);

            this._gngServer = null;
            this._gngPlc = null;

            // Both fields are null at this point, so the first ConnectToServer builds a new server
            // object and a new PLC.
            this.StartConectionThread();
        }

        #region Implementation of GServer

        /// <summary>
        /// Returns true only when the server answers connectOk. In that case the PLC is created if
        /// none exists, the channel list is reloaded, the state is set to Ok and Connected, and the
        /// connected event is raised.
        /// </summary>
        protected override bool ConnectToServer(string address, string userName, string password)
        {
            try
            {
                // The server object is reused across attempts. It is recreated only after a
                // refused connect or a disconnect has set it to null.
                if (this._gngServer == null)
                {
                    this._gngServer = new GngServer();
                }
                // The server receives the encoded form of the password, never the plain text.
                string encryptedPassword = DBIHelperFunctions.EncodePassword(password);

                //Connect to the server
                using (GngServerConnectParams connectParams = new GngServerConnectParams(address, userName, encryptedPassword))
                {
                    this._gngServer.SetConnectParams(connectParams);
                    GngServerConnectResult result = this._gngServer.Connect();

                    if (result == GngServerConnectResult.connectOk)
                    {
                        if (this._gngPlc == null)
                        {
                            // The PLC is created only when none exists. A reconnect that finds a
                            // PLC still present keeps that PLC and its subscriptions.
                            this.CreatePlc();
                        }

                        this.FillMediaChannelsList();
                        this.ConnectionResult = GConnectResult.Ok;
                        this.Connected = true;
                        this.OnConnectedEvent();
                        return true;
                    }

                    // The failure code is converted by a plain numeric cast. Because of this,
                    // GngServerConnectResult and GConnectResult must keep matching values for
                    // every failure code.
                    this.ConnectionResult = (GConnectResult)result;
                    this.OnConnectionFailEvent(this.ConnectionResult);
                    // A refused connect throws the server object away, so the next attempt starts
                    // with a new one.
                    this._gngServer.Dispose();
                    this._gngServer = null;
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception is reported as CanNotConnect and returns false. On this path the
                // server object stays in the field and is reused on the next attempt.
                this.ConnectionResult = GConnectResult.CanNotConnect;
                this.OnConnectionFailEvent(GConnectResult.CanNotConnect);
                return false;
            }
        }

        /// <summary>
        /// This is the explicit disconnect. It passes false, so the PLC unsubscribes and closes its
        /// callback before it is disposed.
        /// </summary>
        protected override void DisconnectFromServer()
        {
            this.DisconnectFromServer(false);
        }

        /// <summary>
        /// Tears down in a fixed order: channels first, then the PLC, then the server.
        /// connectionGotLost is true only when the PLC callback reports ConnectionLost, and in that
        /// case the PLC skips its unsubscribe and close calls.
        /// </summary>
        private void DisconnectFromServer(bool connectionGotLost)
        {
            this.ClearMediaChannelsList();

            this.DestroyPlc(connectionGotLost);

            if (this._gngServer != null)
            {
                // Disconnect is sent only while the connection is still marked as up. The server
                // object is disposed in either case.
                if (this.Connected)
                {
                    this._gngServer.Disconnect(-1);
                }

                this._gngServer.Dispose();
                this._gngServer = null;
            }
            this.Connected = false;
            this.ConnectionResult = GConnectResult.NotConnected;
            this.OnDisconnectedEvent();
        }

        /// <summary>
        /// Fill the media channel list, any old values are removed from the list
        /// </summary>
        protected override void FillMediaChannelsList()
        {
            // check if we have a valid connection
            if (this._gngServer == null)
            {
                // Without a server object the existing channel list is left untouched.
                return;
            }

            // clear install media channel list
            this.ClearMediaChannelsList();

            ArrayList mediaChannelList;
            // The whole list is queried from the server in one call, and the entries are then
            // filtered below.
            MediaPlayerHelperFunctions.QueryMediaChannelList(this._gngServer, out mediaChannelList);

            // fill media channel list
            foreach (ElleviaMediaChannelData mediaChannelData in mediaChannelList)
            {
                // Inactive channels are skipped, so Channels holds only active ones. Each channel
                // gets its own new GngLiveStream.
                if (mediaChannelData.IsActive)
                {
                    this.Channels.Add(new GMediaChannel(GType.Gng, this, mediaChannelData.ChannelID, mediaChannelData.GlobalNumber, mediaChannelData.Name,
                        mediaChannelData.Desc, new GngLiveStream()));
                }
            }
        }

        /// <summary>
        /// Replaces any current PLC with a new one taken from the server. It then attaches the
        /// handlers, opens the push callback, builds a new dispatcher and subscribes to the fixed
        /// action ids.
        /// </summary>
        private void CreatePlc()
        {
            // Clears any earlier PLC so that a repeated call does not leave a second subscribed
            // instance behind.
            this.DestroyPlc(false);

            this._gngPlc = this._gngServer.CreatePLC();
            // The handler is attached before OpenPushCallback, so it is already in place when the
            // push channel opens.
            this._gngPlc.PLCCallback += _gngPlc_PLCCallback;
            this._gngPlc.OpenPushCallback();

            // The dispatcher is created after the callback is opened. An action that arrives in
            // between finds a null or earlier dispatcher in _gngPlc_PLCCallback.
            this._gngActionDispatcher = new Dispatcher();
            this._gngActionDispatcher.CustomAction += _gngActionDispatcher_OnCustomAction;
            this._gngActionDispatcher.SetupChanged += this._gngActionDispatcher_OnSetupChanged;
            this._gngActionDispatcher.LogBarcodeData += this._gngActionDispatcher_LogBarcodeData;
            this._gngActionDispatcher.EventStarted += this._gngActionDispatcher_EventStarted;
            this._gngActionDispatcher.LogBarcodeID += this._gngActionDispatcher_LogBarcodeID;

            // Only these five ids are subscribed. A new dispatcher handler therefore also needs
            // its action id added to this array.
            int[] ids = new[] { 1008, 1017, 1465, 1471, 1059 };
            this._gngPlc.SubscribeActions(ids);
        }

        /// <summary>
        /// A setup change reloads the channel list first and raises the base event afterwards, so
        /// listeners see the updated channels.
        /// </summary>
        private void _gngActionDispatcher_OnSetupChanged(object sender, SetupChanged e)
        {
            this.FillMediaChannelsList();
            this.OnSetupChanged();
        }

        /// <summary>
        /// After a lost connection there is nothing left to unsubscribe from, so only Dispose runs.
        /// Otherwise the subscriptions and the callback are closed first. A null PLC makes this a
        /// no-op.
        /// </summary>
        private void DestroyPlc(bool connectionGotLost = false)
        {
            if (this._gngPlc != null)
            {
                if (!connectionGotLost)
                {
                    this._gngPlc.UnsubscribeAll();
                    this._gngPlc.CloseCallback();
                }
                this._gngPlc.Dispose();
                this._gngPlc = null;
            }
        }

        /// <summary>
        /// Send a gsc action to the server
        /// </summary>
        /// <param name="action">Gsc action (XML string)</param>
        /// <returns>True if succeeded</returns>
        public override bool SendAction(string action)
        {
            // Each of the three checks returns false before any parsing, so nothing is sent while
            // disconnected.
            if (this._gngServer == null)
                return false;
            if (this._gngPlc == null)
                return false;
            if (!this.Connected)
                return false;

            // GngAction.Create turns the text into an action and returns null when it cannot. The
            // using block disposes the parsed action once the send has returned.
            using (GngAction a = GngAction.Create(action))
            {
                if (a != null)
                {
                    // The explicit cast to byte[] gives the serialized form that the PLC sends.
                    return this._gngPlc.SendAction((byte[])a);
                }

                return false;
            }
        }

        /// <summary>
        /// The caller keeps ownership of the action, because this method does not dispose it. A
        /// null action returns false.
        /// </summary>
        protected bool SendAction(GngAction action)
        {
            if (this._gngServer == null || this._gngPlc == null || !this.Connected || action == null)
            {
                return false;
            }

            return this._gngPlc.SendAction((byte[])action);
        }

        /// <summary>
        /// Send a SensorVideoAlarm action to the server
        /// </summary>
        /// <param name="channel">Media channel</param>
        /// <param name="left">Top left corner of the sensor area</param>
        /// <param name="bottom">Top left corner of the sensor area</param>
        /// <param name="right">Bottom right corner of the sensor area</param>
        /// <param name="top">Bottom right corner of the sensor area</param>
        /// <param name="objId">Object IG (will be used as VadZone Index + 1)</param>
        /// <param name="maxX">Maximum x value</param>
        /// <param name="maxY">Maximum y value</param>
        /// <param name="adCell">Ad cell will be send as ad Cell</param>
        /// <returns></returns>
        public override bool SendAction_SensorVideoAlarm(GMediaChannel channel, int left, int bottom, int right, int top, int objId, int maxX, int maxY, int adCell)
        {
            // Convert values to correct PLC values
            TPlcRect tAreaCoords = new TPlcRect();

            /// Possibility to switch to video alarm area negociate on the fly
            Enums.VideoSensorKind videoSensorKind = Enums.VideoSensorKind.Vsk_LeftBottomRightTop;
            // The factors scale caller coordinates into the 0..32767 PLC range. For example, with
            // maxX = 640 and left = 320, the factor is about 51.198 and Left becomes (short)16383.
            // With a zero maxX or maxY the float division yields an infinite factor.
            float factX = 32767f / maxX;
            float factY = 32767f / maxY;

            // videoSensorKind is fixed just above, so only the Vsk_LeftBottomRightTop branch runs.
            switch (videoSensorKind)
            {
                case Enums.VideoSensorKind.Vsk_LeftBottomRightTop:
                    // Each corner is scaled on its own axis and truncated toward zero by the short
                    // cast.
                    tAreaCoords.Left = (short)(left * factX);
                    tAreaCoords.Top = (short)(top * factY);
                    tAreaCoords.Right = (short)(right * factX);
                    tAreaCoords.Bottom = (short)(bottom * factY);
                    break;

                case Enums.VideoSensorKind.Vsk_RectXYWH:
                    tAreaCoords.Left = (short)(left * factX);
                    tAreaCoords.Top = (short)(top * factX);
                    tAreaCoords.Right = (short)((right - left) * factX);
                    tAreaCoords.Bottom = (short)((bottom - top) * factX);
                    break;
            }

            // Create the action
            var action = new ALVEZO.Ellevia.Actions.Video.SensorVideoAlarm(new TPlcMediaChannelID((int)(channel.ChannelId)), videoSensorKind)
            {
                // The area, group and cycle are fixed values. Only the cell, the zone and the
                // alarm rectangle vary with the arguments.
                ADArea = Enums.ADArea._A,
                ADCell = adCell,
                VMDGroup = Enums.VMDGroup.G_0,
                VMDZone = objId + 1,
                VMDCycle = Enums.VMDCycle.Cy_1,
                AlarmArea = tAreaCoords
            };

            // Send the action
            bool success = this.SendAction(action);

            // Clean up
            action.Dispose();
            // The action is disposed before the result is returned, whether or not the send
            // succeeded.
            return success;
        }

        /// <summary>
        /// Builds a text action and passes it to SendAction(string) for parsing and sending.
        /// </summary>
        public override bool SendAction_VideoResult(DateTime dateTime, System.Drawing.Color color, GMediaChannel channel, string cameraPid, string personName)
        {
            // The invariant culture keeps the timestamp digits and the color number free of local
            // formatting. The timestamp is written with millisecond precision, and the color is
            // sent as a signed ARGB integer. For example, pure red gives -65536.
            return this.SendAction(string.Format(CultureInfo.InvariantCulture, "VideoResult (Channel: {0}, TimeStamp: \"{1:yyyy-MM-dd HH:mm:ss.fff}\", Color: {2}, CameraPID: \"{3}\", PersonName: \"{4}\")",
                channel.ChannelId, dateTime, color.ToArgb(), cameraPid, personName));
        }

        /// <summary>
        /// Get the last event id with given key data, will return -1 if not found
        /// </summary>
        /// <param name="camPid">Camera pid (string)</param>
        /// <param name="personKey">Person key</param>
        /// <param name="type">Type of the event (equals EventData::EventTypeID)</param>
        /// <returns>Event id, -1 if not found</returns>
        public long GetLastVerifiedEventId(string camPid, string personKey, int type)
        {
            if (this._gngServer == null || this._gngPlc == null || !this.Connected)
            {
                // Returns -1 for three different reasons: no connection, a quote in the keys, or
                // no readable row.
                return -1;
            }

            // Quotes would break out of the string literals of the query
            if ((camPid != null && camPid.Contains("\"")) || (personKey != null && personKey.Contains("\"")))
            {
                return -1;
            }

            // The query uses the EventData columns eventstring_b for the camera pid, eventstring_a
            // for the person key and eventint64_b for the type. A null camPid or personKey is
            // concatenated as an empty string.
            GngDataSet dataSet = this._gngServer.CreateDataSet();
            GngDataPacket dataPacket = this._gngServer.CreateDataPacket();

            string request = "select eventid from EventData where eventstring_b = \"" + camPid + "\"" +
                      " and eventstring_a = \"" + personKey + "\"" +
                      " and eventint64_b = " + type;

            dataSet.SetSQLStatement(request);
            dataSet.Open();
            // At most one record is fetched, and only row 0, column 0 (eventid) is read.
            GngFetchExtension extension = new GngFetchExtension { MaxRecordCount = 1 };
            dataPacket.Fetch(dataSet, GngSQLFetchMode.ArrayFetch, ref extension);
            GngDataPacketState packetState = new GngDataPacketState();
            dataPacket.Accept(out packetState);

            if (packetState.RecordCount > 0)
            {
                long id;
                // A row whose first column cannot be read as Int64 falls through to the -1 return.
                if (dataPacket.AsInt64(out id, 0, 0))
                {
                    // Both exit paths release the packet state, the packet and the data set in the
                    // same order.
                    packetState.Dispose();
                    dataPacket.Dispose();
                    dataSet.Close();
                    return id;
                }
            }

            packetState.Dispose();
            dataPacket.Dispose();
            dataSet.Close();

            return -1;
        }

        /// <summary>
        /// Execute a database request (MSSQL), returns an empty ReadOnlyCollection if nothing found
        /// 
        /// Attention: GCore wrapper misses implementations for Change structures!
        ///            This method only works correct with tables:
        /// 
        /// Samples,
        /// Pages
        /// Events
        /// EventData.
        /// </summary>
        /// <param name="sqlRequest">MSSQL query string (http://msdn.microsoft.com/de-de/library/ms187953.aspx)</param>
        /// <param name="maxDataRecords">Max resulting data records (use 1 to use only the first one)</param>
        /// <returns>A list of data base query result as ReadOnlyCollection, empty ReadOnlyCollection if nothing found</returns>
        public override ReadOnlyCollection<GDataBaseData> GetDataBaseData(string sqlRequest, int maxDataRecords)
        {
            // The result list is always returned as a read-only view, and it is empty when
            // disconnected, when no rows match, or when the table is not decoded.
            List<GDataBaseData> result = new List<GDataBaseData>();

            if (this._gngServer == null || this._gngPlc == null || !this.Connected)
            {
                return result.AsReadOnly();
            }

            GngDataSet dataSet = this._gngServer.CreateDataSet();
            GngDataPacket dataPacket = this._gngServer.CreateDataPacket();
            dataSet.SetSQLStatement(sqlRequest);
            dataSet.Open();
            // maxDataRecords caps the fetch, and the parsers then walk exactly RecordCount rows.
            GngFetchExtension extension = new GngFetchExtension { MaxRecordCount = maxDataRecords };
            dataPacket.Fetch(dataSet, GngSQLFetchMode.DataBaseFetch, ref extension);
            GngDataPacketState packetState = new GngDataPacketState();
            dataPacket.Accept(out packetState);

            if (packetState.RecordCount > 0)
            {
                // Get params string
                string paramsString = sqlRequest.Remove(0, 7);
                // Splitting that example gives ["* ", "EventData", " EventData.EventID = 12"]. A
                // request without " where" or " with" still yields the table name as element 1,
                // but a request without "from " has only one part, and indexing [1] throws.
                string[] requestParts = paramsString.Split(new[] { "from ", " where", " with" }, StringSplitOptions.None);
                // The table name is matched case-sensitively below. A name such as "events" or
                // "EventData " with extra text falls through every case and leaves the result
                // empty.
                string tableName = requestParts[1];
                paramsString = requestParts[0];

                switch (tableName)
                {
                    //
                    // Samples, Pages
                    //
                    case "Samples":
                    // Rows from Samples and Pages are fetched but not decoded, so these tables
                    // return an empty collection.
                    case "Pages":
                        break;

                    //
                    // Events
                    //
                    case "Events":
                        this.ParseEventsDBrequest(result, paramsString, dataPacket, packetState);
                        break;

                    //
                    // EventData
                    //
                    case "EventData":
                        this.ParseEventDataDBrequest(result, paramsString, dataPacket, packetState);
                        break;
                }
            }

            packetState.Dispose();
            dataPacket.Dispose();
            dataSet.Close();

            return result.AsReadOnly();
        }

        /// <summary>
        /// Turns each fetched row into a GDataBaseEventData. With "*" in the select list it reads
        /// the fixed 25-column order. Otherwise it maps each listed column by its position in the
        /// select list.
        /// </summary>
        private void ParseEventDataDBrequest(List<GDataBaseData> result, string paramsString, GngDataPacket gngDataPacket, GngDataPacketState packetState)
        {
            // Any "*" in the select list takes the fixed-order path, including one inside an
            // expression such as count(*).
            bool asteriskUsed = paramsString.Contains("*");

            // The locals are declared outside the row loop. A column that is not selected keeps
            // its default on the first row and keeps the previous row's value on later rows.
            int eventDataId = 0;
            int eventId = 0;
            int eventTypeId = 0;
            DateTimeOffset eventDatatime = new DateTimeOffset();
            int eventDataKind = 0;
            int eventInt32A = 0;
            int eventInt32B = 0;
            int eventInt32C = 0;
            int eventInt32D = 0;
            long eventInt64A = 0;
            long eventInt64B = 0;
            long eventInt64C = 0;
            long eventInt64D = 0;
            double eventDoubleA = 0;
            double eventDoubleB = 0;
            DateTimeOffset eventTimeA = new DateTimeOffset();
            DateTimeOffset eventTimeB = new DateTimeOffset();
            string eventStringA = String.Empty;
            string eventStringB = String.Empty;
            string eventStringC = String.Empty;
            string eventStringD = String.Empty;
            string firstuser = String.Empty;
            string seconduser = String.Empty;
            string windowsuser = String.Empty;
            string windowshost = String.Empty;

            for (int i = 0; i < packetState.RecordCount; i++)
            {
                if (asteriskUsed)
                {
                    gngDataPacket.AsInt(out eventDataId, i, 0);
                    gngDataPacket.AsInt(out eventId, i, 1);
                    gngDataPacket.AsInt(out eventTypeId, i, 2);
                    gngDataPacket.AsDateTime(out eventDatatime, i, 3);
                    gngDataPacket.AsInt(out eventDataKind, i, 4);
                    gngDataPacket.AsInt(out eventInt32A, i, 5);
                    gngDataPacket.AsInt(out eventInt32B, i, 6);
                    gngDataPacket.AsInt(out eventInt32C, i, 7);
                    gngDataPacket.AsInt(out eventInt32D, i, 8);
                    gngDataPacket.AsInt64(out eventInt64A, i, 9);
                    gngDataPacket.AsInt64(out eventInt64B, i, 10);
                    gngDataPacket.AsInt64(out eventInt64C, i, 11);
                    gngDataPacket.AsInt64(out eventInt64D, i, 12);
                    gngDataPacket.AsFloat(out eventDoubleA, i, 13);
                    gngDataPacket.AsFloat(out eventDoubleB, i, 14);
                    gngDataPacket.AsDateTime(out eventTimeA, i, 15);
                    gngDataPacket.AsDateTime(out eventTimeB, i, 16);
                    gngDataPacket.AsAnsiString(out eventStringA, i, 17);
                    gngDataPacket.AsAnsiString(out eventStringB, i, 18);
                    gngDataPacket.AsAnsiString(out eventStringC, i, 19);
                    gngDataPacket.AsAnsiString(out eventStringD, i, 20);
                    gngDataPacket.AsAnsiString(out firstuser, i, 21);
                    gngDataPacket.AsAnsiString(out seconduser, i, 22);
                    gngDataPacket.AsAnsiString(out windowsuser, i, 23);
                    gngDataPacket.AsAnsiString(out windowshost, i, 24);
                }
                else
                {
                    // The column index j is the column's position in the select list. For
                    // "EventData.EventID, EventData.EventString_A " column 0 fills eventId and
                    // column 1 fills eventStringA, and Trim removes the trailing space.
                    string[] columnNames = paramsString.Split(',');
                    for (int j = 0; j < columnNames.Length; j++)
                    {
                        // Names must be qualified with the table, compared in lower case. An
                        // unqualified "eventid" matches no case, so its value is skipped. Here
                        // continue acts like break and moves on to the next column.
                        switch (columnNames[j].Trim().ToLower(CultureInfo.InvariantCulture))
                        {
                            case "eventdata.eventdataid":
                                gngDataPacket.AsInt(out eventDataId, i, j);
                                continue;
                            case "eventdata.eventid":
                                gngDataPacket.AsInt(out eventId, i, j);
                                continue;
                            case "eventdata.eventtypeid":
                                gngDataPacket.AsInt(out eventTypeId, i, j);
                                continue;
                            case "eventdata.eventdatatime":
                                gngDataPacket.AsDateTime(out eventDatatime, i, j);
                                continue;
                            case "eventdata.eventdatakind":
                                gngDataPacket.AsInt(out eventDataKind, i, j);
                                continue;
                            case "eventdata.eventint32_a":
                                gngDataPacket.AsInt(out eventInt32A, i, j);
                                continue;
                            case "eventdata.eventint32_b":
                                gngDataPacket.AsInt(out eventInt32B, i, j);
                                continue;
                            case "eventdata.eventint32_c":
                                gngDataPacket.AsInt(out eventInt32C, i, j);
                                continue;
                            case "eventdata.eventint32_d":
                                gngDataPacket.AsInt(out eventInt32D, i, j);
                                continue;
                            case "eventdata.eventint64_a":
                                gngDataPacket.AsInt64(out eventInt64A, i, j);
                                continue;
                            case "eventdata.eventint64_b":
                                gngDataPacket.AsInt64(out eventInt64B, i, j);
                                continue;
                            case "eventdata.eventint64_c":
                                gngDataPacket.AsInt64(out eventInt64C, i, j);
                                continue;
                            case "eventdata.eventint64_d":
                                gngDataPacket.AsInt64(out eventInt64D, i, j);
                                continue;
                            case "eventdata.eventdouble_a":
                                gngDataPacket.AsFloat(out eventDoubleA, i, j);
                                continue;
                            case "eventdata.eventdouble_b":
                                gngDataPacket.AsFloat(out eventDoubleB, i, j);
                                continue;
                            case "eventdata.eventtime_a":
                                gngDataPacket.AsDateTime(out eventTimeA, i, j);
                                continue;
                            case "eventdata.eventtime_b":
                                gngDataPacket.AsDateTime(out eventTimeB, i, j);
                                continue;
                            case "eventdata.eventstring_a":
                                gngDataPacket.AsAnsiString(out eventStringA, i, j);
                                continue;
                            case "eventdata.eventstring_b":
                                gngDataPacket.AsAnsiString(out eventStringB, i, j);
                                continue;
                            case "eventdata.eventstring_c":
                                gngDataPacket.AsAnsiString(out eventStringC, i, j);
                                continue;
                            case "eventdata.eventstring_d":
                                gngDataPacket.AsAnsiString(out eventStringD, i, j);
                                continue;
                            case "eventdata.firstuser":
                                gngDataPacket.AsAnsiString(out firstuser, i, j);
                                continue;
                            case "eventdata.seconduser":
                                gngDataPacket.AsAnsiString(out seconduser, i, j);
                                continue;
                            case "eventdata.windowsuser":
                                gngDataPacket.AsAnsiString(out windowsuser, i, j);
                                continue;
                            case "eventdata.windowshost":
                                gngDataPacket.AsAnsiString(out windowshost, i, j);
                                continue;
                        }
                    }
                }

                // One object is created per row, after all of the row's columns have been read.
                GDataBaseEventData eventData = new GDataBaseEventData(eventDataId, eventId, eventTypeId, eventDatatime, eventDataKind, eventInt32A, eventInt32B, eventInt32C,
                    eventInt32D, eventInt64A, eventInt64B, eventInt64C, eventInt64D, eventDoubleA, eventDoubleB, eventTimeA, eventTimeB, eventStringA, eventStringB, eventStringC,
                    eventStringD, firstuser, seconduser, windowsuser, windowshost);

                result.Add(eventData);
            }
        }

        /// <summary>
        /// Same scheme as ParseEventDataDBrequest for the Events table. A "*" selects the fixed
        /// 8-column order, and otherwise names must be written as "events.column".
        /// </summary>
        private void ParseEventsDBrequest(List<GDataBaseData> result, string paramsString, GngDataPacket gngDataPacket, GngDataPacketState packetState)
        {
            bool asteriskUsed = paramsString.Contains("*");

            int eventId = 0;
            int eventTypeId = 0;
            DateTimeOffset startTime = new DateTimeOffset();
            DateTimeOffset prehistime = new DateTimeOffset();
            DateTimeOffset stoptime = new DateTimeOffset();
            int stopHintId = 0;
            int foreignKey = 0;
            // This list is replaced through the out parameter on each read. An unselected
            // mediachannels column therefore carries over the previous row's list, just like the
            // other locals.
            ArrayList mediaChannels = new ArrayList();

            for (int i = 0; i < packetState.RecordCount; i++)
            {
                if (asteriskUsed)
                {
                    gngDataPacket.AsInt(out eventId, i, 0);
                    gngDataPacket.AsInt(out eventTypeId, i, 1);
                    gngDataPacket.AsDateTime(out startTime, i, 2);
                    gngDataPacket.AsDateTime(out prehistime, i, 3);
                    gngDataPacket.AsDateTime(out stoptime, i, 4);
                    gngDataPacket.AsInt(out stopHintId, i, 5);
                    gngDataPacket.AsInt(out foreignKey, i, 6);
                    // Column 7 holds the channel ids as a vector, read into an ArrayList.
                    gngDataPacket.AsInt64Vector(out mediaChannels, i, 7);
                }
                else
                {
                    string[] columnNames = paramsString.Split(',');
                    for (int j = 0; j < columnNames.Length; j++)
                    {
                        switch (columnNames[j].Trim().ToLower(CultureInfo.InvariantCulture))
                        {
                            case "events.eventid":
                                gngDataPacket.AsInt(out eventId, i, j);
                                continue;
                            case "events.eventtypeid":
                                gngDataPacket.AsInt(out eventTypeId, i, j);
                                continue;
                            case "events.starttime":
                                gngDataPacket.AsDateTime(out startTime, i, j);
                                continue;
                            // The matched column name is "events.prehisttime", with two t's, and
                            // it is stored in prehistime.
                            case "events.prehisttime":
                                gngDataPacket.AsDateTime(out prehistime, i, j);
                                continue;
                            case "events.stoptime":
                                gngDataPacket.AsDateTime(out stoptime, i, j);
                                continue;
                            case "events.stophintid":
                                gngDataPacket.AsInt(out stopHintId, i, j);
                                continue;
                            case "events.foreignkey":
                                gngDataPacket.AsInt(out foreignKey, i, j);
                                continue;
                            case "events.mediachannels":
                                gngDataPacket.AsInt64Vector(out mediaChannels, i, j);
                                continue;
                        }
                    }
                }

                GDataBaseEvents events = new GDataBaseEvents(eventId, eventTypeId, startTime, prehistime, stoptime, stopHintId, foreignKey, mediaChannels);

                result.Add(events);
            }
        }

        /// <summary>
        /// Find the media channel id that was triggered by this action
        /// </summary>
        /// <param name="action">Gsc action (XML string)</param>
        /// <returns>Channel global number, -1 on error</returns>
        public override int FindEventChannelGlobalNumByAction(string action)
        {
            // Returns the global number of the first event whose first start-by action has a Value
            // equal to the given text. Any missing link along the way leads to -1.
            if (this._gngServer == null || this._gngPlc == null || !this.Connected)
            {
                return -1;
            }

            // Read action settings
            var gngRegistry = this._gngServer.CreateRegistry();
            if (gngRegistry != null)
            {
                GngRegistryReadRequest[] readRequests = new GngRegistryReadRequest[1];
                // Reads the registry from the root node so that the event list and the referenced
                // nodes can be looked up.
                readRequests[0] = new GngRegistryReadRequest("/", 0 /*Always 0 here*/);
                gngRegistry.ReadNodes(readRequests);
                ArrayList events;
                if (gngRegistry.GetEvents(out events) == GngRegistryMacroResult.Ok)
                {
                    // Events are checked in registry order, and the first full match ends the
                    // search.
                    foreach (Guid eventGuid in events)
                    {
                        GngEventSettings eventSettings;
                        string image;
                        string attributes;
                        string comment;
                        if (gngRegistry.GetEventSettings(eventGuid, out eventSettings, out image, out attributes, out comment) ==
                            GngRegistryMacroResult.Ok)
                        {
                            List<Guid> guidsWithCustoms = new List<Guid>();
                            // Only the first start-by action of each event is compared. Any
                            // further actions in the list are not considered.
                            if (gngRegistry.GetEventStartByActions(eventGuid, out guidsWithCustoms) ==
                                GngRegistryMacroResult.Ok)
                            {
                                // Our searched custom action ... is the first element
                                if (guidsWithCustoms.Count > 0)
                                {
                                    GngRegNode customNode = gngRegistry.FindNode(guidsWithCustoms[0]);
                                    if (customNode != null)
                                    {
                                        GngRegVariant variant = new GngRegVariant();
                                        customNode.GetValueInfoByName("Value", ref variant);
                                        // The action text must equal the node's wide-string Value
                                        // exactly, with case and whitespace included.
                                        if (variant.ValueType == GngNodeType.NameWString
                                            &&
                                            variant.Value.WideStringValue ==
                                            action.ToString()
                                            )
                                        {
                                            //Get the task list as the action was executed via the task!
                                            GngRegNode defTask = gngRegistry.FindNode(eventSettings.DefaultTask);
                                            GngRegNode defList = defTask?.SubNodeByIndex(0);
                                            GngRegNode defList1 = defList?.SubNodeByIndex(0);
                                            string aXml = defList1?.AsGscXML();

                                            if (aXml != null)
                                            {
                                                XmlDocument doc = new XmlDocument();
                                                doc.LoadXml(aXml);

                                                // Only the first child element of the XML root is
                                                // inspected.
                                                XmlNode xNode = doc.DocumentElement?.ChildNodes[0];
                                                string nextId = string.Empty;

                                                if (xNode != null &&
                                                    xNode.Attributes != null && xNode.Attributes.Count >= 3)
                                                {
                                                    // That element needs at least three attributes, with
                                                    // the first one being Name="MediaChannel". The third
                                                    // attribute holds the channel node's Guid.
                                                    if (xNode.Attributes[0].Name == "Name" &&
                                                        xNode.Attributes[0].Value == "MediaChannel")
                                                    {
                                                        nextId = xNode.Attributes[2].Value;
                                                    }

                                                    if (!string.IsNullOrEmpty(nextId))
                                                    {
                                                        // new Guid throws FormatException when the third
                                                        // attribute is not Guid text.
                                                        Guid mediaChannelId = new Guid(nextId);
                                                        GngRegNode mediaChannelNode =
                                                            gngRegistry.FindNode(mediaChannelId);
                                                        if (mediaChannelNode != null)
                                                        {
                                                            GngRegVariant globalNumberVariant = new GngRegVariant();
                                                            mediaChannelNode.GetValueInfoByName("GlobalNumber",
                                                                ref globalNumberVariant);
                                                            // The global number is read as Int32 from the
                                                            // channel node's GlobalNumber value.
                                                            int globalNumber = globalNumberVariant.Value.Int32Value;
                                                            // This path disposes every registry object before
                                                            // returning. The fall-through paths below release
                                                            // the same objects step by step.
                                                            globalNumberVariant.Dispose();
                                                            mediaChannelNode.Dispose();
                                                            defTask.Dispose();
                                                            defList.Dispose();
                                                            defList1.Dispose();
                                                            variant.Dispose();
                                                            customNode.Dispose();
                                                            eventSettings.Dispose();
                                                            gngRegistry.Dispose();
                                                            return globalNumber;
                                                        }
                                                    }
                                                }
                                            }

                                            defTask?.Dispose();
                                            defList?.Dispose();
                                            defList1?.Dispose();
                                        }

                                        variant.Dispose();
                                    }

                                    customNode?.Dispose();
                                }
                            }
                        }

                        eventSettings.Dispose();
                    }
                }

                gngRegistry.Dispose();
            }
            return -1;
        }

        /// <summary>
        /// Reads the first media channel id and the start time of one Events row. It returns true
        /// only when both columns could be read.
        /// </summary>
        public bool GetDateTimeAndChannelIdByEventId(long eventId, out long mediaChannelId, out DateTimeOffset startDateTime)
        {
            // The out values are set before any check, so callers get -1 and MinValue on early
            // failure.
            mediaChannelId = -1;
            startDateTime = DateTimeOffset.MinValue;

            if (this._gngServer == null || this._gngPlc == null || !this.Connected)
            {
                return false;
            }
            GngDataSet dataSet = this._gngServer.CreateDataSet();
            GngDataPacket dataPacket = this._gngServer.CreateDataPacket();

            // Column 0 is the mediachannels vector and column 1 is starttime, and this order
            // matches the reads below.
            string request = "select mediachannels, starttime from Events with Events.Eventid = " + eventId;

            dataSet.SetSQLStatement(request);
            dataSet.Open();
            GngFetchExtension extension = new GngFetchExtension { MaxRecordCount = 1 };
            dataPacket.Fetch(dataSet, GngSQLFetchMode.ArrayFetch, ref extension);
            GngDataPacketState packetState = new GngDataPacketState();
            dataPacket.Accept(out packetState);

            if (packetState.RecordCount > 0)
            {
                bool success = true;
                //Get channel
                ArrayList value = new ArrayList();
                if (!dataPacket.AsInt64Vector(out value, 0, 0))
                {
                    success = false;
                }
                else
                {
                    // An empty channel vector still counts as success, with mediaChannelId left at
                    // -1.
                    if (value.Count > 0)
                    {
                        // Only the first channel of the vector is returned. The unboxing cast
                        // requires the element to be a boxed long.
                        mediaChannelId = (long)value[0];
                    }
                }

                // The time is read even if the channel read failed. A false return can therefore
                // come with startDateTime already set.
                if (!dataPacket.AsDateTime(out startDateTime, 0, 1))
                {
                    success = false;
                }

                if (success)
                {
                    packetState.Dispose();
                    dataPacket.Dispose();
                    dataSet.Close();
                    return true;
                }
            }

            packetState.Dispose();
            dataPacket.Dispose();
            dataSet.Close();

            return false;
        }

        #endregion


        #region Event handling

        /// <summary>
        /// Passes the string and integer parts of a custom action on to the base class event.
        /// </summary>
        private void _gngActionDispatcher_OnCustomAction(object sender, CustomAction e)
        {
            this.OnCustomActionReceivedEvent(e.String, e.Int);
        }

        private void _gngActionDispatcher_LogBarcodeData(object sender, LogBarcodeData act)
        {
            GMediaChannel channel = null;
            // Searches a snapshot of the channel list for a channel whose id, global number and
            // name all match. The channel stays null when none matches, and the event is still
            // raised.
            foreach (GMediaChannel mc in this.MediaChannels.ToArray())
            {
                if (mc.ChannelId == act.Channel.ChannelID && mc.GlobalNumber == act.Channel.GlobalNo &&
                    mc.Name == act.Channel.ChannelName)
                {
                    channel = mc;
                    break;
                }
            }

            this.OnLogBarcodeDataReceivedEvent(act.AreaID, act.AreaName, act.Barcode, channel, act.Hash, act.Item, act.Order, act.Scanner,
                act.Shipment, act.TimeStamp);
        }

        /// <summary>
        /// Loads at most one EventData row for the started event. A "select *" request takes the
        /// fixed-column parse path. When the query returns nothing, the event still fires with an
        /// empty collection.
        /// </summary>
        private void _gngActionDispatcher_EventStarted(object sender, EventStarted action)
        {
            string request = string.Format("select * from EventData where EventData.EventID = {0}", action.EventID);
            ReadOnlyCollection<GDataBaseData> result = this.GetDataBaseData(request, 1);
            this.OnEventStartedEvent(result);
        }

        private void _gngActionDispatcher_LogBarcodeID(object sender, LogBarcodeID action)
        {
        }

        #endregion


        #region De-/Construction

        /// <summary>
        /// Exposes the current connection object to this assembly. It is null while disconnected or
        /// after a refused connect.
        /// </summary>
        internal GngServer Server => this._gngServer;

        private void _gngPlc_PLCCallback(object sender, PLCCallbackEventArgs e)
        {
            // Only ConnectionLost changes state here. Any notification type that is not listed
            // throws ArgumentOutOfRangeException from inside the callback.
            var notificationType = e.PlcNotification.GetNotificationType();
            switch (notificationType)
            {
                case GngPlcNotificationType.Disconnected:
                    break;
                case GngPlcNotificationType.CallbackClosed:
                    break;
                case GngPlcNotificationType.Action:
                    break;
                case GngPlcNotificationType.SystemParameter:
                    break;
                case GngPlcNotificationType.ConnectionLost:
                    // The teardown passes true, so the PLC is disposed without unsubscribing, and
                    // Connected becomes false.
                    this.DisconnectFromServer(true);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Action notifications are parsed and dispatched to the matching dispatcher event. The
            // action is disposed right after Dispatch returns, so handlers must copy anything they
            // need to keep.
            if (e.PlcNotification.GetNotificationType() == GngPlcNotificationType.Action)
            {
                GngAction gngAction = GngAction.Create(e.PlcNotification.GetAction());
                if (gngAction != null && this._gngActionDispatcher != null)
                {
                    this._gngActionDispatcher.Dispatch(gngAction);
                }
                gngAction?.Dispose();
            }
        }

        /// <summary>
        /// Releases resources in this order: PLC, connection, server object, then the media player
        /// flag. The base class's Dispose runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The default argument false makes the PLC unsubscribe and close its callback
                // before it is disposed.
                this.DestroyPlc();

                if (this.Connected)
                {
                    // A connected instance is torn down fully here, which also disposes the server
                    // object and sets it to null.
                    this.DisconnectFromServer();
                }

                // This covers a server object that exists without a live connection, such as the
                // one kept after a connect exception.
                if (this._gngServer != null)
                {
                    this._gngServer.Dispose();
                }
                GngInitializeMediaPlayer.DeInitialize();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
