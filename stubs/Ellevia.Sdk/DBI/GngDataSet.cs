/*
 * Stands in for the database access of the video-management vendor's client SDK: a data set runs
 * a select statement on the server, a data packet fetches its records and reads their fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
    public class GngDataSet : IDisposable
    {
        private readonly GngServer _server;
        private string _sqlStatement;

        internal GngDataSet(GngServer server)
        {
            this._server = server;
        }

        internal List<object[]> Records { get; private set; }

        internal int FieldCount { get; private set; }

        public void SetSQLStatement(string sqlStatement)
        {
            this._sqlStatement = sqlStatement;
        }

        /// <summary>
        /// Runs the statement on the server; an invalid statement or a lost connection opens an
        /// empty set and returns false.
        /// </summary>
        public bool Open()
        {
            this.Records = new List<object[]>();
            this.FieldCount = 0;
            if (!this._server.IsConnected)
            {
                return false;
            }
            int fieldCount;
            List<object[]> records = this._server.StandIn.Select(this._sqlStatement, out fieldCount);
            if (records == null)
            {
                return false;
            }
            this.Records = records;
            this.FieldCount = fieldCount;
            return true;
        }

        public void Close()
        {
            this.Records = null;
        }

        public void Dispose()
        {
            this.Close();
        }
    }

    public class GngDataPacket : IDisposable
    {
        private List<object[]> _records = new List<object[]>();
        private int _fieldCount;

        public bool Fetch(GngDataSet dataSet, GngSQLFetchMode fetchMode, ref GngFetchExtension fetchExtension)
        {
            this._records = new List<object[]>();
            this._fieldCount = 0;
            if (dataSet?.Records == null)
            {
                return false;
            }
            long max = fetchExtension == null || fetchExtension.MaxRecordCount <= 0 ? long.MaxValue : fetchExtension.MaxRecordCount;
            for (int i = 0; i < dataSet.Records.Count && i < max; i++)
            {
                this._records.Add(dataSet.Records[i]);
            }
            this._fieldCount = dataSet.FieldCount;
            return true;
        }

        public bool Accept(out GngDataPacketState state)
        {
            state = new GngDataPacketState(this._records.Count, this._fieldCount);
            return true;
        }

        private bool TryGet(int record, int field, out object value)
        {
            value = null;
            if (record < 0 || record >= this._records.Count || field < 0 || field >= this._records[record].Length)
            {
                return false;
            }
            value = this._records[record][field];
            return value != null;
        }

        public bool AsInt(out int value, int record, int field)
        {
            value = 0;
            if (!this.TryGet(record, field, out object v) || !(v is long || v is int))
            {
                return false;
            }
            value = Convert.ToInt32(v);
            return true;
        }

        public bool AsInt64(out long value, int record, int field)
        {
            value = 0;
            if (!this.TryGet(record, field, out object v) || !(v is long || v is int))
            {
                return false;
            }
            value = Convert.ToInt64(v);
            return true;
        }

        public bool AsFloat(out double value, int record, int field)
        {
            value = 0;
            if (!this.TryGet(record, field, out object v) || !(v is double || v is long || v is int))
            {
                return false;
            }
            value = Convert.ToDouble(v);
            return true;
        }

        public bool AsDateTime(out DateTimeOffset value, int record, int field)
        {
            value = new DateTimeOffset();
            if (!this.TryGet(record, field, out object v) || !(v is DateTimeOffset))
            {
                return false;
            }
            value = (DateTimeOffset)v;
            return true;
        }

        public bool AsAnsiString(out string value, int record, int field)
        {
            value = string.Empty;
            if (!this.TryGet(record, field, out object v) || !(v is string))
            {
                return false;
            }
            value = (string)v;
            return true;
        }

        public bool AsInt64Vector(out ArrayList value, int record, int field)
        {
            value = new ArrayList();
            if (!this.TryGet(record, field, out object v) || !(v is long[]))
            {
                return false;
            }
            value.AddRange((long[])v);
            return true;
        }

        public void Dispose()
        {
            this._records = new List<object[]>();
        }
    }
}
