/*
 * Talks to an Odoo server over JSON-RPC with blocking HTTP POSTs from one shared HttpClient. The
 * constructor sets the connection settings and sends a login call. After that, the read, write,
 * create, invoice-post and attachment calls each build an OdooRoot envelope with the next request
 * id and send it through getResponse. Reads turn a LINQ predicate into a flat domain list of
 * [field, operator, value] triples through Filter and DecomposeExpression. They then deserialize
 * the result into the model type named by its OdooModelAttribute. GetEntities and AddAttachment
 * throw OdooException on an error reply, while UpdateEntity, CreateEntity and PostInvoice return
 * the reply for the caller to check.
 */
using Newtonsoft.Json;
using Odoo.Data;
using Odoo.Data.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace DraviNix.BL
{
    public class OdooContext
    {
        /// <summary>
        /// Contains the apikey
        /// </summary>
        private string apiKey;

        /// <summary>
        /// RPC url
        /// </summary>
        private string rpcUrl;

        private string odooDatabaseName;

        private string odooRpcUserName;

        public static DateTime OdooStartDate => new DateTime(2025, 1, 1);

        /// <summary>
        /// Sent as the user id in every object-service call; nothing in this class assigns it after
        /// construction, so the login reply does not change it.
        /// </summary>
        private int odooUserId = 2;

        /// <summary>
        /// Each access builds a new OdooLinq through Model, so query settings chained on one access
        /// do not carry over to the next; the same holds for the other model properties below.
        /// </summary>
        public OdooLinq<Partner> Partners
        { 
            get
            {
                return Model<Partner>();
            }
        }

        public OdooLinq<Product> Products
        {
            get
            {
                return Model<Product>();
            }
        }

        public OdooLinq<Invoice> Invoices
        {
            get
            {
                return Model<Invoice>();
            }
        }

        public OdooLinq<Journal> Journals
        {
            get
            {
                return Model<Journal>();
            }
        }

        public OdooLinq<Country> Countries
        {
            get
            {
                return Model<Country>();
            }
        }

        /// <summary>
        /// The field initializers for client and idCounter run before this body, so Connect can use
        /// them; a failed send during login surfaces here as an AggregateException from the
        /// blocking call.
        /// </summary>
        public OdooContext()
        {
            apiKey = "YOUR_API_KEY";
            rpcUrl = "https://erp.example/jsonrpc";
            odooDatabaseName = "erpdatabase";
            odooRpcUserName = "rpc.user@erp.example";
            Connect();
        }
        

        private HttpClient client = new HttpClient();
        /// <summary>
        /// Incremented for every request so each JSON-RPC call carries its own id; login takes 1
        /// and the first later call takes 2.
        /// </summary>
        private int idCounter = 1;
        public void Connect()
        {
            // HttpClient only accepts a Timeout change before its first request, which holds here
            // because the constructor calls Connect first; the two minutes then apply to every
            // later call.
            client.Timeout = new TimeSpan(0, 2, 0);
            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call",
                _params = new OdooParams
                {
                    service = "common",
                    method = "login",
                    args = new object[] { odooDatabaseName, odooRpcUserName, apiKey }
                }
            };
            // The envelope property is written as _params and renamed in the JSON text to the
            // params member a JSON-RPC call carries.
            var json = JsonConvert.SerializeObject(odooRoot).Replace("_params", "params");
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // The reply is neither read nor checked; only a failed send, such as a timeout or an
            // unreachable host, throws here.
            var response = client.PostAsync(rpcUrl, content).Result;
        }

        public T[] GetEntities<T>(string[] Fields = null, object[] Filter = null, int? Offset = null, int? Limit = null, string Order = null, Expression<Func<T, bool>> FilterExpression = null)
        {
            // T must carry OdooModelAttribute, whose Name is the remote model name; without the
            // attribute the cast yields null and the next line throws NullReferenceException.
            var odooModelAttribute = typeof(T).GetCustomAttributes(false).FirstOrDefault(x => x is OdooModelAttribute) as OdooModelAttribute;
            var Model = odooModelAttribute.Name;

            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call"
            };

            // A predicate replaces any Filter array passed in; with neither, the domain stays
            // null.
            if (FilterExpression != null)
                Filter = this.Filter(FilterExpression);

            // search_read takes its arguments by position: domain, fields, offset, limit, order.
            // Null items in this array are still written as JSON null, so each argument keeps its
            // slot.
            odooRoot._params = new OdooParams
            {
                service = "object",
                method = "execute",
                args = new object[] { odooDatabaseName, odooUserId, apiKey, Model, "search_read", Filter, Fields, Offset, Limit, Order }
            };
            var response = getResponse(odooRoot);
            if (response.error != null)
            {
                // The detailed message under data is preferred over the top-level message when the
                // server supplies one.
                var message = response.error.data?.message ?? response.error.message;
                throw new OdooException(message, response.DebugInformation);
            }
            // The result is turned back into JSON text and parsed as an array of T, so the JSON
            // property names on T must match the returned field names.
            return JsonConvert.DeserializeObject<T[]>(response.result.ToString());
        }

        /// <summary>
        /// Get single Entity form Odoo
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Fields"></param>
        /// <param name="Filter"></param>
        /// <param name="FilterExpression"></param>
        /// <returns></returns>
        public T GetEntity<T>(string[] Fields = null, object[] Filter = null, Expression<Func<T, bool>> FilterExpression = null)
        {
            // No limit is sent, so every match is fetched before counting: zero matches give
            // default(T), one gives that entity, and three throw an Exception whose message ends
            // in 3.
            var entities = GetEntities<T>(Fields, Filter, null, null, null, FilterExpression);
            if (entities.Count() > 1)
                throw new Exception(string.Format("Expected single entity but received {0}", entities.Count()));

            return entities.Count() == 1 ? entities[0] : default(T);
        }

        /// <summary>
        /// Convert expression to Odoo filter expression
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filter"></param>
        /// <returns></returns>
        public object[] Filter<T>(Expression<Func<T, bool>> filter)
        {
            // Each list item is one triple, and the list itself becomes the domain array; for p =>
            // p.Active && p.Total > 10 the result is [[active, =, true], [total, >, 10]], given
            // those JSON names.
            var stack = new List<object>();
            DecomposeExpression(filter.Body, stack);

            return stack.ToArray();
        }

        /// <summary>
        /// Only AndAlso combines conditions. Each comparison becomes a [field, operator, value]
        /// triple, and the triples are listed one after another, which Odoo reads as an implicit
        /// AND. A boolean property, or its negation, becomes a test against true or false. Any
        /// other expression that is not binary adds nothing, so the filter matches more records.
        /// </summary>
        private void DecomposeExpression(Expression expression, List<object> stack)
        {
            string fieldName = null;
            string operand = null;
            object value = null;

            // Break expression in their corresponding parts recursibly
            if (expression is BinaryExpression)
            {
                var BinaryExpression = expression as BinaryExpression;
                if (BinaryExpression.NodeType == ExpressionType.AndAlso)
                {
                    // Both sides are walked left first, so nested && chains flatten into
                    // consecutive triples in source order.
                    DecomposeExpression(BinaryExpression.Left, stack);
                    DecomposeExpression(BinaryExpression.Right, stack);
                }
                else
                {
                    // Get PropertyName based on JsonPropertyame attribute
                    if (BinaryExpression.Left is MemberExpression)
                    {
                        // The field must sit on the left of the comparison; the right side is
                        // always treated as the value.
                        fieldName = GetFieldName(BinaryExpression.Left as MemberExpression);
                    }

                    switch (BinaryExpression.NodeType)
                    {
                        case ExpressionType.GreaterThan:
                            operand = ">";
                            break;
                        case ExpressionType.GreaterThanOrEqual:
                            operand = ">=";
                            break;
                        case ExpressionType.LessThan:
                            operand = "<";
                            break;
                        case ExpressionType.LessThanOrEqual:
                            operand = "<=";
                            break;
                        case ExpressionType.Equal:
                            operand = "=";
                            break;
                        case ExpressionType.NotEqual:
                            operand = "<>";
                            break;
                        // Any other binary node, including OrElse and arithmetic operators, throws
                        // NotSupportedException, so an || in a filter fails instead of being
                        // dropped.
                        default:
                            throw new NotSupportedException();
                    }

                    // Convert expression result to constant
                    if (BinaryExpression.Right is ConstantExpression)
                    {
                        value = (BinaryExpression.Right as ConstantExpression).Value;
                    }
                    else if (BinaryExpression.Right is MemberExpression)
                    {
                        // A captured local or field arrives as a member access on a closure
                        // object; wrapping it in a parameterless lambda and running it reads its
                        // current value, so a local limit holding 10 is sent as 10.
                        var lambda = Expression.Lambda<Func<object>>(Expression.Convert(BinaryExpression.Right as MemberExpression, typeof(object)));
                        var getter = lambda.Compile();
                        value = getter();
                    }
                    else if (BinaryExpression.Right is UnaryExpression)
                    {
                        // Conversions, such as a value the compiler casts to the property's
                        // nullable type, are evaluated the same way.
                        var lambda = Expression.Lambda<Func<object>>(Expression.Convert(BinaryExpression.Right as UnaryExpression, typeof(object)));
                        var getter = lambda.Compile();
                        value = getter();
                    }
                    else if (BinaryExpression.Right is MethodCallExpression)
                    {
                        // A method call such as DateTime.Today.AddDays(-7) runs once here, so the
                        // server receives the computed value, not the call.
                        var lambda = Expression.Lambda<Func<object>>(Expression.Convert(BinaryExpression.Right as MethodCallExpression, typeof(object)));
                        var getter = lambda.Compile();
                        value = getter();
                    }
                    else
                    {
                        // Other right-hand shapes, such as arithmetic on captured values, are
                        // rejected.
                        throw new NotSupportedException();
                    }

                    // Add parts of expression to Stack
                    stack.Add(new object[]{ fieldName, operand, value });
                }
            }
            else if (expression is MemberExpression && expression.Type == typeof(bool))
            {
                stack.Add(new object[] { GetFieldName(expression as MemberExpression), "=", true });
            }
            else if (expression.NodeType == ExpressionType.Not && (expression as UnaryExpression).Operand is MemberExpression && expression.Type == typeof(bool))
            {
                stack.Add(new object[] { GetFieldName((expression as UnaryExpression).Operand as MemberExpression), "=", false });
            }
        }

        private string GetFieldName(MemberExpression member)
        {
            // The JSON name makes the domain use the server's field name: a property PartnerId
            // marked [JsonProperty("partner_id")] gives partner_id, and an unmarked property gives
            // its own name.
            var attr = member.Member.GetCustomAttribute(typeof(JsonPropertyAttribute));
            return attr == null ? member.Member.Name : ((JsonPropertyAttribute)attr).PropertyName;
        }

        /// <summary>
        /// Json RPC communication
        /// </summary>
        /// <param name="odooRoot"></param>
        /// <returns></returns>
        private OdooRoot getResponse(OdooRoot odooRoot)
        {
            // Ignoring nulls drops the null members of the envelope and of any entity objects
            // inside it, while null items inside args arrays are still written.
            var json = JsonConvert.SerializeObject(odooRoot, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            // JsonRPC Call to Odoo
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // The call blocks on the task, so a timeout or network failure is thrown as an
            // AggregateException instead of becoming an error reply.
            var response = client.PostAsync(rpcUrl, content).Result;

            if (!response.IsSuccessStatusCode)
            {
                // Any non-success HTTP status, whatever its actual code, becomes an error reply
                // with code 400, so callers handle transport and server errors through the same
                // error member.
                return new OdooRoot
                {
                    error = new Error() { message = "JsonRpc call failed", code = 400 },
                    DebugInformation = json
                };
            }
            else
            {
                var result = response.Content.ReadAsStringAsync().Result;
                var r = JsonConvert.DeserializeObject<OdooRoot>(result);
                // Both branches attach the sent request JSON, which GetEntities and AddAttachment
                // pass into OdooException.
                r.DebugInformation = json;               // DEBUG info
                return r;
            }
        }

        /// <summary>
        /// Lower level Update Odoo Entity, not for use in application code
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="odooId"></param>
        /// <param name="odooEntity"></param>
        /// <returns></returns>
        public OdooRoot UpdateEntity<T>(long odooId, T odooEntity)
        {
            // BeforeSave runs before serialization, so any values it sets are included in the
            // write.
            var beforeSave = odooEntity as IBeforeSave;
            if (beforeSave != null)
            {
                beforeSave.BeforeSave();
            }
            
            var odooModelAttribute = typeof(T).GetCustomAttributes(false).FirstOrDefault(x => x is OdooModelAttribute) as OdooModelAttribute;
            var Model = odooModelAttribute.Name;
            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call"
            };

            // write receives [[odooId], values]; because nulls are ignored during serialization, a
            // null property of the entity is left out of the values sent.
            odooRoot._params = new OdooParams
            {
                service = "object",
                method = "execute_kw",
                args = new object[] { odooDatabaseName, odooUserId, apiKey, Model, "write",
                    new object[] { new long[]{ odooId },
                                    odooEntity
                                    }
                }
            };
            var response = getResponse(odooRoot);
            // Nothing is checked here: a failed write comes back in the reply's error member, and
            // the caller must inspect it.
            return response;
        }

        /// <summary>
        /// Lower level create entity, not for use in application code
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="odooEntity"></param>
        /// <param name="useV18BugWorkAround"></param>
        /// <returns></returns>
        public OdooRoot CreateEntity<T>(T odooEntity, bool useV18BugWorkAround = false)
        {
            var beforeSave = odooEntity as IBeforeSave;
            if (beforeSave != null)
            {
                beforeSave.BeforeSave();
            }
            var odooModelAttribute = typeof(T).GetCustomAttributes(false).FirstOrDefault(x => x is OdooModelAttribute) as OdooModelAttribute;
            var Model = odooModelAttribute.Name;
            object[] args = null;
            // With the flag set, the positional arguments are [null, entity], otherwise [entity];
            // the null stays in the JSON as an array item.
            if (useV18BugWorkAround)
                args = new object[] { null, odooEntity };
            else
                args = new object[] { odooEntity };
            
            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call"
            };

            odooRoot._params = new OdooParams
            {
                service = "object",
                method = "execute_kw",
                args = new object[] { odooDatabaseName, odooUserId, apiKey, Model, "create",
                        args
                }
            };
            var response = getResponse(odooRoot);

            // As in UpdateEntity, errors are returned in the reply instead of being thrown.
            return response;
        }

        public OdooRoot PostInvoice(int Id)
        {
            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call"
            };

            // action_post is called on account.move with a one-element id list, and the reply is
            // returned unchecked.
            odooRoot._params = new OdooParams
            {
                service = "object",
                method = "execute_kw",
                args = new object[] { odooDatabaseName, odooUserId, apiKey, "account.move", "action_post",
                        new object[] { Id }
                }
            };
            var response = getResponse(odooRoot);
            return response;
        }

        public void AddAttachment<T>(int id, byte[] invoicePdfStream, string documentName, string modelName = "account.move")
        {
            // The file bytes are Base64-encoded into datas and linked to the record through
            // res_model and res_id, and the mimetype is fixed to PDF whatever the bytes hold; a
            // null byte array throws ArgumentNullException from the encoder.
            var attachment = new {
                name = documentName,
                type = "binary",
                res_model = modelName,
                datas = Convert.ToBase64String(invoicePdfStream),
                res_id = id,
                mimetype = "application/pdf"
            };

            var odooRoot = new OdooRoot
            {
                id = idCounter++,
                jsonrpc = "2.0",
                method = "call"
            };

            odooRoot._params = new OdooParams
            {
                service = "object",
                method = "execute_kw",
                args = new object[] { odooDatabaseName, odooUserId, apiKey, "ir.attachment", "create",
                        new object[] { attachment }
                }
            };
            // A failed upload raises an OdooException.
            var response = getResponse(odooRoot);
            if (response.error != null)
            {
                var message = response.error.data?.message ?? response.error.message;
                throw new OdooException(message, response.DebugInformation);
            }
        }

        public static byte[] GetCheckSum<T>(T OdooEntity)
        {
            MD5 md5 = MD5.Create();
            // The hash covers Json.NET's default serialization with nulls included, so two
            // entities with equal property values serialized in the same order give the same 16
            // bytes.
            var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(OdooEntity)));
            return hash;
        }

        public OdooLinq<T> Model<T>()
        {
            // Each call returns a fresh builder bound to this context, and nothing is sent until
            // the query is materialized.
            return new OdooLinq<T>(this);
        }
    }
}
