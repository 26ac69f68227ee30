// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): the EF provider manifest. It
// names SQL Server's store types, so models and migrations written for SQL Server resolve as they
// are; PgType maps each of them to the PostgreSQL type that holds it.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Text;
using System.Xml;

namespace SqlServerStandIn
{
    public class StandInProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "2012";

        /// <summary>
        /// Unlike SqlProviderManifest, which takes a manifest token and varies its store types by
        /// server version, this constructor takes no token and always builds the same type list
        /// from BuildXml.
        /// </summary>
        public StandInProviderManifest() : base(XmlReader.Create(new StringReader(BuildXml())))
        {
        }

        static string BuildXml()
        {
            var sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<ProviderManifest Namespace=\"SqlServer\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>");
            void Type(string name, string kind, string facets = "")
            {
                sb.Append("<Type Name=\"" + name + "\" PrimitiveTypeKind=\"" + kind + "\">");
                if (facets.Length > 0) sb.Append("<FacetDescriptions>" + facets + "</FacetDescriptions>");
                sb.Append("</Type>");
            }
            string Max(int max) => "<MaxLength DefaultValue=\"" + max + "\" Constant=\"true\" />";
            string Length(int max, int def) => "<MaxLength Minimum=\"1\" Maximum=\"" + max + "\" DefaultValue=\"" + def + "\" Constant=\"false\" />";
            string Unicode(bool on) => "<Unicode DefaultValue=\"" + (on ? "true" : "false") + "\" Constant=\"true\" />";
            string Fixed(bool on) => "<FixedLength DefaultValue=\"" + (on ? "true" : "false") + "\" Constant=\"true\" />";
            string Precision(int min, int max, int def, bool constant = false) => "<Precision Minimum=\"" + min + "\" Maximum=\"" + max + "\" DefaultValue=\"" + def + "\" Constant=\"" + (constant ? "true" : "false") + "\" />";
            string Scale(int min, int max, int def, bool constant = false) => "<Scale Minimum=\"" + min + "\" Maximum=\"" + max + "\" DefaultValue=\"" + def + "\" Constant=\"" + (constant ? "true" : "false") + "\" />";

            Type("bit", "Boolean");
            Type("tinyint", "Byte");
            Type("smallint", "Int16");
            Type("int", "Int32");
            Type("bigint", "Int64");
            Type("float", "Double");
            Type("real", "Single");
            Type("decimal", "Decimal", Precision(1, 38, 18) + Scale(0, 38, 0));
            Type("numeric", "Decimal", Precision(1, 38, 18) + Scale(0, 38, 0));
            Type("money", "Decimal", Precision(19, 19, 19, true) + Scale(4, 4, 4, true));
            Type("smallmoney", "Decimal", Precision(10, 10, 10, true) + Scale(4, 4, 4, true));
            Type("datetime", "DateTime", Precision(3, 3, 3, true));
            Type("datetime2", "DateTime", Precision(0, 7, 7));
            Type("smalldatetime", "DateTime", Precision(0, 0, 0, true));
            Type("date", "DateTime", Precision(0, 0, 0, true));
            Type("time", "Time", Precision(0, 7, 7));
            Type("datetimeoffset", "DateTimeOffset", Precision(0, 7, 7));
            Type("uniqueidentifier", "Guid");
            Type("nvarchar", "String", Length(4000, 4000) + Unicode(true) + Fixed(false));
            Type("nvarchar(max)", "String", Max(1073741823) + Unicode(true) + Fixed(false));
            Type("ntext", "String", Max(1073741823) + Unicode(true) + Fixed(false));
            Type("nchar", "String", Length(4000, 1) + Unicode(true) + Fixed(true));
            Type("varchar", "String", Length(8000, 8000) + Unicode(false) + Fixed(false));
            Type("varchar(max)", "String", Max(2147483647) + Unicode(false) + Fixed(false));
            Type("text", "String", Max(2147483647) + Unicode(false) + Fixed(false));
            Type("char", "String", Length(8000, 1) + Unicode(false) + Fixed(true));
            Type("xml", "String", Max(1073741823) + Unicode(true) + Fixed(false));
            Type("varbinary", "Binary", Length(8000, 8000) + Fixed(false));
            Type("varbinary(max)", "Binary", Max(2147483647) + Fixed(false));
            Type("image", "Binary", Max(2147483647) + Fixed(false));
            Type("binary", "Binary", Length(8000, 1) + Fixed(true));
            Type("rowversion", "Binary", "<MaxLength DefaultValue=\"8\" Constant=\"true\" />" + Fixed(true));
            Type("timestamp", "Binary", "<MaxLength DefaultValue=\"8\" Constant=\"true\" />" + Fixed(true));
            sb.Append("</Types><Functions></Functions></ProviderManifest>");
            return sb.ToString();
        }

        PrimitiveType Store(string name) => StoreTypeNameToStorePrimitiveType[name];

        static bool TryFacet<T>(TypeUsage type, string name, out T value)
        {
            value = default(T);
            if (type.Facets.TryGetValue(name, false, out var facet) && facet.Value != null && !facet.IsUnbounded && facet.Value is T v)
            {
                value = v;
                return true;
            }
            return false;
        }

        static bool IsUnbounded(TypeUsage type, string name)
        {
            return type.Facets.TryGetValue(name, false, out var facet) && facet.IsUnbounded;
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var name = storeType.EdmType.Name.ToLowerInvariant();
            if (!StoreTypeNameToEdmPrimitiveType.TryGetValue(name, out var edm))
                throw new ArgumentException("The store type '" + name + "' is not known to the SqlServer stand-in.");
            TryFacet<int>(storeType, MaxLengthFacetName, out var maxLength);
            bool hasLength = maxLength > 0;
            switch (name)
            {
                case "nvarchar":
                case "nchar":
                case "varchar":
                case "char":
                    bool unicode = name.StartsWith("n");
                    bool fixedLength = name.EndsWith("char") && !name.EndsWith("varchar");
                    return hasLength
                        ? TypeUsage.CreateStringTypeUsage(edm, unicode, fixedLength, maxLength)
                        : TypeUsage.CreateStringTypeUsage(edm, unicode, fixedLength);
                case "nvarchar(max)":
                case "ntext":
                case "xml":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "varchar(max)":
                case "text":
                    return TypeUsage.CreateStringTypeUsage(edm, false, false);
                case "varbinary":
                case "binary":
                    return hasLength
                        ? TypeUsage.CreateBinaryTypeUsage(edm, name == "binary", maxLength)
                        : TypeUsage.CreateBinaryTypeUsage(edm, name == "binary");
                case "varbinary(max)":
                case "image":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "rowversion":
                case "timestamp":
                    return TypeUsage.CreateBinaryTypeUsage(edm, true, 8);
                case "decimal":
                case "numeric":
                    if (TryFacet<byte>(storeType, PrecisionFacetName, out var p) && TryFacet<byte>(storeType, ScaleFacetName, out var s))
                        return TypeUsage.CreateDecimalTypeUsage(edm, p, s);
                    return TypeUsage.CreateDecimalTypeUsage(edm);
                case "money":
                    return TypeUsage.CreateDecimalTypeUsage(edm, 19, 4);
                case "smallmoney":
                    return TypeUsage.CreateDecimalTypeUsage(edm, 10, 4);
                case "datetime":
                case "smalldatetime":
                case "date":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case "datetime2":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, TryFacet<byte>(storeType, PrecisionFacetName, out var dp) ? dp : (byte?)null);
                case "time":
                    return TypeUsage.CreateTimeTypeUsage(edm, TryFacet<byte>(storeType, PrecisionFacetName, out var tp) ? tp : (byte?)null);
                case "datetimeoffset":
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, TryFacet<byte>(storeType, PrecisionFacetName, out var op) ? op : (byte?)null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitive = edmType.EdmType as PrimitiveType;
            if (primitive == null) throw new ArgumentException("The SqlServer stand-in maps primitive types only, not " + edmType);
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(Store("bit"));
                case PrimitiveTypeKind.Byte: return TypeUsage.CreateDefaultTypeUsage(Store("tinyint"));
                case PrimitiveTypeKind.SByte: return TypeUsage.CreateDefaultTypeUsage(Store("smallint"));
                case PrimitiveTypeKind.Int16: return TypeUsage.CreateDefaultTypeUsage(Store("smallint"));
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(Store("int"));
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(Store("bigint"));
                case PrimitiveTypeKind.Guid: return TypeUsage.CreateDefaultTypeUsage(Store("uniqueidentifier"));
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(Store("float"));
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(Store("real"));
                case PrimitiveTypeKind.Decimal:
                    {
                        byte precision = TryFacet<byte>(edmType, PrecisionFacetName, out var p) ? p : (byte)18;
                        byte scale = TryFacet<byte>(edmType, ScaleFacetName, out var s) ? s : (byte)0;
                        return TypeUsage.CreateDecimalTypeUsage(Store("decimal"), precision, scale);
                    }
                case PrimitiveTypeKind.DateTime:
                    {
                        if (TryFacet<byte>(edmType, PrecisionFacetName, out var p))
                            return TypeUsage.CreateDateTimeTypeUsage(Store("datetime2"), p);
                        return TypeUsage.CreateDefaultTypeUsage(Store("datetime"));
                    }
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(Store("time"), TryFacet<byte>(edmType, PrecisionFacetName, out var tp) ? tp : (byte?)null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(Store("datetimeoffset"), TryFacet<byte>(edmType, PrecisionFacetName, out var op) ? op : (byte?)null);
                case PrimitiveTypeKind.String:
                    {
                        bool unicode = !TryFacet<bool>(edmType, UnicodeFacetName, out var u) || u;
                        bool fixedLength = TryFacet<bool>(edmType, FixedLengthFacetName, out var f) && f;
                        bool hasLength = TryFacet<int>(edmType, MaxLengthFacetName, out var maxLength);
                        int limit = unicode ? 4000 : 8000;
                        if (fixedLength)
                            return TypeUsage.CreateStringTypeUsage(Store(unicode ? "nchar" : "char"), unicode, true, hasLength && maxLength <= limit ? maxLength : limit);
                        if (!hasLength || maxLength > limit)
                            return TypeUsage.CreateStringTypeUsage(Store(unicode ? "nvarchar(max)" : "varchar(max)"), unicode, false);
                        return TypeUsage.CreateStringTypeUsage(Store(unicode ? "nvarchar" : "varchar"), unicode, false, maxLength);
                    }
                case PrimitiveTypeKind.Binary:
                    {
                        bool fixedLength = TryFacet<bool>(edmType, FixedLengthFacetName, out var f) && f;
                        bool hasLength = TryFacet<int>(edmType, MaxLengthFacetName, out var maxLength);
                        if (fixedLength)
                            return TypeUsage.CreateBinaryTypeUsage(Store("binary"), true, hasLength && maxLength <= 8000 ? maxLength : 8000);
                        if (!hasLength || maxLength > 8000)
                            return TypeUsage.CreateBinaryTypeUsage(Store("varbinary(max)"), false);
                        return TypeUsage.CreateBinaryTypeUsage(Store("varbinary"), false, maxLength);
                    }
                default:
                    throw new NotSupportedException("The SqlServer stand-in does not map " + primitive.PrimitiveTypeKind);
            }
        }

        /// <summary>
        /// Returns null for every information type. The SQL Server provider returns its store
        /// schema definition and mapping XML here, so anything that asks this manifest for store
        /// schema information gets no reader.
        /// </summary>
        protected override XmlReader GetDbInformation(string informationType)
        {
            return null;
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '~';
            return true;
        }

        /// <summary>
        /// Puts '~' before each '~', '%' and '_', so "50%_a" becomes "50~%~_a". The SQL Server
        /// provider also escapes '[', which is left unchanged here. It also rejects a null argument
        /// with ArgumentNullException, while here the loop over a null string throws
        /// NullReferenceException.
        /// </summary>
        public override string EscapeLikeArgument(string argument)
        {
            var sb = new StringBuilder();
            foreach (var ch in argument)
            {
                if (ch == '~' || ch == '%' || ch == '_') sb.Append('~');
                sb.Append(ch);
            }
            return sb.ToString();
        }

        public override bool SupportsInExpression() => true;
        public override bool SupportsIntersectAndUnionAllFlattening() => true;

        // The PostgreSQL type that holds a value of the given store or EDM type.
        internal static string PgType(TypeUsage type, bool withFacets = true)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null) throw new NotSupportedException("The SqlServer stand-in has no PostgreSQL type for " + type);
            var storeName = primitive.NamespaceName != "Edm" ? primitive.Name.ToLowerInvariant() : null;
            switch (storeName)
            {
                case "rowversion":
                case "timestamp": return "dbo.rowversion";
                case "date": return "date";
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "xml": return "text";
                case "datetimeoffset": return "timestamp with time zone";
            }
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "integer";
                case PrimitiveTypeKind.Int64: return "bigint";
                case PrimitiveTypeKind.Double: return "double precision";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.String: return "citext";
                case PrimitiveTypeKind.Binary: return "bytea";
                case PrimitiveTypeKind.DateTime: return "timestamp without time zone";
                case PrimitiveTypeKind.Time: return "time without time zone";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamp with time zone";
                case PrimitiveTypeKind.Decimal:
                    if (withFacets && TryFacet<byte>(type, PrecisionFacetName, out var p))
                        return "numeric(" + p + "," + (TryFacet<byte>(type, ScaleFacetName, out var s) ? s : 0) + ")";
                    return "numeric";
                default:
                    throw new NotSupportedException("The SqlServer stand-in has no PostgreSQL type for " + primitive.PrimitiveTypeKind);
            }
        }

        internal static NpgsqlTypes.NpgsqlDbType NpgsqlType(TypeUsage type)
        {
            switch (PgType(type, false))
            {
                case "boolean": return NpgsqlTypes.NpgsqlDbType.Boolean;
                case "smallint": return NpgsqlTypes.NpgsqlDbType.Smallint;
                case "integer": return NpgsqlTypes.NpgsqlDbType.Integer;
                case "bigint": return NpgsqlTypes.NpgsqlDbType.Bigint;
                case "double precision": return NpgsqlTypes.NpgsqlDbType.Double;
                case "real": return NpgsqlTypes.NpgsqlDbType.Real;
                case "uuid": return NpgsqlTypes.NpgsqlDbType.Uuid;
                case "citext":
                case "text": return NpgsqlTypes.NpgsqlDbType.Text;
                case "bytea":
                case "dbo.rowversion": return NpgsqlTypes.NpgsqlDbType.Bytea;
                case "date": return NpgsqlTypes.NpgsqlDbType.Date;
                case "timestamp without time zone": return NpgsqlTypes.NpgsqlDbType.Timestamp;
                case "time without time zone": return NpgsqlTypes.NpgsqlDbType.Time;
                case "timestamp with time zone": return NpgsqlTypes.NpgsqlDbType.TimestampTz;
                default: return NpgsqlTypes.NpgsqlDbType.Numeric;
            }
        }

        internal static Type ClrType(TypeUsage type)
        {
            return (type.EdmType as PrimitiveType)?.ClrEquivalentType;
        }
    }
}
