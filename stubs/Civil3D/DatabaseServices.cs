// Stand-in for AutoCAD's database services (Autodesk.AutoCAD.DatabaseServices): an in-memory drawing
// database with block tables, transactions that undo what they added when aborted, and extended data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    /// <summary>The id of a database object; ToString gives "(1234)" as the host does.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        private static long lastValue = 2000;

        internal ObjectId(DBObject dbObject)
        {
            Object = dbObject;
            Value = ++lastValue;
        }

        internal DBObject Object { get; }
        internal long Value { get; }

        public bool IsNull => Object == null;

        public bool Equals(ObjectId other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObjectId && Equals((ObjectId)obj);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => "(" + Value + ")";
    }

    public class ObjectIdCollection : IEnumerable
    {
        private readonly List<ObjectId> ids = new List<ObjectId>();

        public int Add(ObjectId value)
        {
            ids.Add(value);
            return ids.Count - 1;
        }

        public IEnumerator GetEnumerator() => ids.GetEnumerator();
    }

    /// <summary>The persistent handle of a database object, shown as hexadecimal text.</summary>
    public struct Handle
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        public override string ToString() => Value.ToString("X");
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value)
        {
            TypeCode = (short)typeCode;
            Value = value;
        }

        public short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        private readonly List<TypedValue> values;

        public ResultBuffer(params TypedValue[] values)
        {
            this.values = new List<TypedValue>(values);
        }

        public IEnumerator<TypedValue> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public class DBObject : IDisposable
    {
        // Extended data by registered application name, each list starting with its 1001 group.
        private readonly Dictionary<string, List<TypedValue>> xData = new Dictionary<string, List<TypedValue>>(StringComparer.OrdinalIgnoreCase);

        public ObjectId ObjectId { get; internal set; }
        public Handle Handle { get; internal set; }
        public Database Database { get; internal set; }

        /// <summary>Sets extended data: each 1001 group names an application and starts its groups.</summary>
        public ResultBuffer XData
        {
            set
            {
                List<TypedValue> current = null;
                foreach (TypedValue typedValue in value)
                {
                    if (typedValue.TypeCode == 1001)
                    {
                        current = xData[(string)typedValue.Value] = new List<TypedValue>();
                    }
                    if (current == null)
                    {
                        throw new Runtime.Exception("eBadDxfSequence");
                    }
                    current.Add(typedValue);
                }
            }
        }

        /// <summary>The application's groups, led by its 1001 group, or null where the object has none.</summary>
        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            List<TypedValue> values;
            return xData.TryGetValue(applicationName, out values) ? new ResultBuffer(values.ToArray()) : null;
        }

        /// <summary>A copy outside the database, with no id, as the host's Clone gives.</summary>
        public virtual object Clone()
        {
            DBObject clone = (DBObject)MemberwiseClone();
            clone.ObjectId = default(ObjectId);
            clone.Database = null;
            return clone;
        }

        public virtual void Dispose() { }
    }

    public class DBObjectCollection : IEnumerable
    {
        private readonly List<DBObject> objects = new List<DBObject>();

        public int Count => objects.Count;

        public int Add(DBObject value)
        {
            objects.Add(value);
            return objects.Count - 1;
        }

        public IEnumerator GetEnumerator() => objects.GetEnumerator();
    }

    public struct Extents3d
    {
        public Extents3d(Geometry.Point3d min, Geometry.Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Geometry.Point3d MinPoint { get; }
        public Geometry.Point3d MaxPoint { get; }
    }

    /// <summary>A drawing: its block table with model space, and the transactions open on it.</summary>
    public class Database
    {
        private long lastHandle = 0x100;

        public Database()
        {
            TransactionManager = new TransactionManager();
            BlockTable blockTable = new BlockTable();
            BlockTableId = AddObject(blockTable, 0);
            BlockTableRecord modelSpace = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            CurrentSpaceId = blockTable.Add(modelSpace);
        }

        public ObjectId BlockTableId { get; }
        public ObjectId CurrentSpaceId { get; }
        public TransactionManager TransactionManager { get; }

        /// <summary>Gives the object its id and a handle: the one given, or the next free one.</summary>
        internal ObjectId AddObject(DBObject dbObject, long handle)
        {
            lastHandle = Math.Max(lastHandle, handle);
            dbObject.Handle = new Handle(handle > 0 ? handle : ++lastHandle);
            dbObject.Database = this;
            dbObject.ObjectId = new ObjectId(dbObject);
            return dbObject.ObjectId;
        }
    }

    public class TransactionManager
    {
        private readonly Stack<Transaction> transactions = new Stack<Transaction>();

        public Transaction TopTransaction => transactions.Count > 0 ? transactions.Peek() : null;

        public Transaction StartTransaction()
        {
            Transaction transaction = new Transaction(this, TopTransaction);
            transactions.Push(transaction);
            return transaction;
        }

        internal void End(Transaction transaction)
        {
            if (TopTransaction != transaction)
            {
                throw new Runtime.Exception("eNotTopTransaction");
            }
            transactions.Pop();
        }

        /// <summary>The stand-in draws nothing, so there is nothing to flush.</summary>
        public void FlushGraphics() { }
    }

    /// <summary>
    /// Objects are in memory, so GetObject hands out the object itself. What a transaction adds is undone
    /// when it is aborted or disposed without Commit; a committed nested transaction hands its additions to
    /// the outer one, which may still undo them.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly TransactionManager manager;
        private readonly Transaction outer;
        private readonly List<Action> undoActions = new List<Action>();
        private bool ended;

        internal Transaction(TransactionManager manager, Transaction outer)
        {
            this.manager = manager;
            this.outer = outer;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull)
            {
                throw new Runtime.Exception("eNullObjectId");
            }
            return id.Object;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }

        internal void AddUndo(Action undo) => undoActions.Add(undo);

        public void Commit()
        {
            manager.End(this);
            ended = true;
            outer?.undoActions.AddRange(undoActions);
        }

        public void Abort()
        {
            manager.End(this);
            ended = true;
            for (int i = undoActions.Count - 1; i >= 0; i--)
            {
                undoActions[i]();
            }
        }

        public void Dispose()
        {
            if (!ended)
            {
                Abort();
            }
        }
    }

    public class BlockTable : DBObject, IEnumerable
    {
        private readonly List<BlockTableRecord> records = new List<BlockTableRecord>();

        public ObjectId this[string key] => records.First(r => string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase)).ObjectId;

        internal ObjectId Add(BlockTableRecord record)
        {
            records.Add(record);
            return Database.AddObject(record, 0);
        }

        public IEnumerator GetEnumerator() => records.Select(r => r.ObjectId).GetEnumerator();
    }

    /// <summary>A block definition: model space, or an external reference to another drawing file.</summary>
    public class BlockTableRecord : DBObject, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";

        private readonly List<Entity> entities = new List<Entity>();

        public string Name { get; set; } = "";
        public bool IsFromExternalReference { get; internal set; }
        public bool IsResolved { get; internal set; }

        public ObjectId AppendEntity(Entity entity) => AppendEntity(entity, 0);

        internal ObjectId AppendEntity(Entity entity, long handle)
        {
            entities.Add(entity);
            Database.TransactionManager.TopTransaction?.AddUndo(() => entities.Remove(entity));
            return Database.AddObject(entity, handle);
        }

        public IEnumerator GetEnumerator() => entities.Select(e => e.ObjectId).GetEnumerator();
    }
}
