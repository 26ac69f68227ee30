/*
 * Holds the state of a legacy-data sync class: an external database connection, master and local
 * contexts, dynamic settings, lookup helpers and fixed text defaults, plus a settable connection
 * string, a log4net logger and a log event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data.Common;
using log4net;
using Newtonsoft.Json;

using DraviNix.BL;
using DraviNix.Data;
using DraviNix.MasterData;
using DraviNix.GenericData;


namespace DraviNix.Sync
{
    public partial class SyncWithLegacyData
    {
        const string indentForLog = "       ";
        int colRoot;
        int wsRoot;
        DbConnection connectionExternal;
        DraviNixMasterContext contextMaster;
        DraviNixContext contextLocal;
        dynamic syncSettings;
        Lookup lookup;
        Data.SalesTransaction salesTransaction;
        List<Tuple<int, int, string>> itemDesciptions;
        bool brandCustomAttributeHasBeenRead;
        CustomAttribute brandAttribute;
        string tm_ShopMask = "1";
        string tm_ServerMask = "10";
        string pictureLocation = "";
        /// <summary>
        /// The default targets a local SQL Server database with Windows authentication, and the
        /// ConnectionStringExternalData setter replaces it without any checks.
        /// </summary>
        string _connectionStringExternalData = "server=.;database=dravinix_minimal;trusted_connection=true";
        /// <summary>
        /// Starts as an empty list, so it is not null before any detail is added.
        /// </summary>
        List<ReceptionDetail> receptionDetails = new List<ReceptionDetail>();
        string brandAttributeDescription = "Merk (automatisch gegenereerd sync V6)";
        string brandMappingLookupGroup = "Sys brandmapping helper syncV6";

        /// <summary>
        /// Sets nothing, so the connection, contexts and settings stay null, and colRoot and wsRoot
        /// stay zero, until they are assigned.
        /// </summary>
        public SyncWithLegacyData()
        {
        }
        public string ConnectionStringExternalData
        {
            get
            {
                return _connectionStringExternalData;
            }
            set
            {
                _connectionStringExternalData = value;
            }
        }

        public log4net.ILog logger { get; set; }

        public event LogDelegate Log;
    }
}
