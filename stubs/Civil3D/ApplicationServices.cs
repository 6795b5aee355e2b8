// Stand-in for AutoCAD's application services (Autodesk.AutoCAD.ApplicationServices): the open drawings of
// the stand-in host and the active one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;

        public static void ShowModelessDialog(Form formToShow)
        {
            formToShow.Show();
        }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }

    /// <summary>The open drawings; setting MdiActiveDocument raises DocumentActivated.</summary>
    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> documents = new List<Document>();
        private Document active;

        public event DocumentCollectionEventHandler DocumentActivated;

        public Document MdiActiveDocument
        {
            get { return active; }
            set
            {
                active = value;
                DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(value));
            }
        }

        /// <summary>Reads a drawing file into a new document.</summary>
        public Document Open(string fileName)
        {
            string path = Path.GetFullPath(fileName);
            return AddDocument(new Document(path, DrawingFile.Read(path)));
        }

        /// <summary>A new empty drawing, named Drawing1.dwg, Drawing2.dwg, ...</summary>
        public Document Add(string templateFileName)
        {
            // The templateFileName argument is ignored here and the drawing starts with only an
            // empty model space; AutoCAD builds the new drawing from that template.
            return AddDocument(new Document("Drawing" + (documents.Count + 1) + ".dwg", new Database()));
        }

        private Document AddDocument(Document document)
        {
            documents.Add(document);
            return document;
        }

        public IEnumerator GetEnumerator() => documents.GetEnumerator();
    }

    public class Document
    {
        internal Document(string name, Database database)
        {
            Name = name;
            Database = database;
        }

        public string Name { get; }
        public Database Database { get; }
        public DatabaseServices.TransactionManager TransactionManager => Database.TransactionManager;

        public DocumentLock LockDocument() => new DocumentLock();
    }

    /// <summary>The stand-in runs everything on one thread, so a lock only marks the scope.</summary>
    public class DocumentLock : IDisposable
    {
        public void Dispose() { }
    }
}
