using Grasshopper.Kernel;
using ElviDex.Public.Grasshopper.Components;
using ElviDex.Public.Model;
using ElviDex.Public.Rhino.Ui;
using DalraDor.Editor;
using System;
using System.Collections.Generic;

namespace DalraDor.Editor
{
    /// <summary>
    /// Tracks Grasshopper documents and their objects to keep the editor component
    /// registry and the document payloads up to date.
    /// </summary>
    public class SdDocumentPayloadMgmt : GH_AssemblyPriority
    {
        /// <summary>
        /// Warm up infrastructure.
        /// Grasshopper calls this first, when the dll gets loaded.
        /// </summary>
        /// <returns>
        /// Returns a GH_LoadingInstruction object, which communicates the
        /// end status of the initialization process back to Grasshopper
        /// </returns>
        public override GH_LoadingInstruction PriorityLoad()
        {
            if (!SdForGhIocContainer.Init())
                return GH_LoadingInstruction.Abort;

            if (!SdForGhIocContainer.InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                // register document add/remove event handlers
                Grasshopper.Instances.DocumentServer.DocumentAdded += DocumentServer_DocumentAdded;
                Grasshopper.Instances.DocumentServer.DocumentRemoved += DocumentServer_DocumentRemoved;

                // register idle event handler
                Rhino.RhinoApp.Idle += new EventHandler(RhinoIdleHandler);
            }

            return GH_LoadingInstruction.Proceed;
        }

        private void RhinoIdleHandler(object sender, EventArgs e)
        {
            SdForGhIocContainer.DocumentPayloadManager.FlushCache();
        }

        private void DocumentServer_DocumentRemoved(GH_DocumentServer sender, GH_Document doc)
        {
            try
            {
                // remove document payload from cache
                SdForGhIocContainer.DocumentPayloadManager.RemoveFromCache(doc);
                SdForGhIocContainer.SdEditorComponentRegistry.UnregisterDocument(doc.DocumentID);
                DocumentIdsUsingGltf1ByDefault.Remove(doc.DocumentID);

                // unregister event handlers
                doc.ObjectsAdded -= Doc_ObjectsAdded;
                doc.ObjectsDeleted -= Doc_ObjectsDeleted;
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError(e, "An exception happened in the event handler for GH_DocumentServer.DocumentRemoved: ");
            }
        }


        private HashSet<Guid> DocumentIdsUsingGltf1ByDefault = new HashSet<Guid>();

        // Grasshopper document is added to server
        // this is called before the definition is loaded completly, unfortunately
        private void DocumentServer_DocumentAdded(GH_DocumentServer sender, GH_Document doc)
        {
            try
            {
                // register event handlers
                doc.ObjectsAdded += Doc_ObjectsAdded;
                doc.ObjectsDeleted += Doc_ObjectsDeleted;

                if (doc.ObjectCount > 0)
                {
                    var gltfV1Output = false;
                    IGH_DocumentObject docObj;

                    for (var i = 0; i < doc.ObjectCount; i++)
                    {
                        docObj = doc.Objects[i];

                        // find any GLTF v1 component before checking if the document has a payload
                        if (!gltfV1Output && GhOutputStaticComponentIds.IsGltfV1DisplayComponent(docObj))
                        {
                            gltfV1Output = true;
                        }

                        // try to register this doc object
                        if (docObj is SdEditorComponentBase)
                        {
                            SdForGhIocContainer.SdEditorComponentRegistry.RegisterComponent(doc.DocumentID, docObj as SdEditorComponentBase);
                        }
                    }

                    // not expecting payloads to be re-written, so check for presence just once
                    //  to determine whether we use GLTF V1 by default, or decide it or wait.
                    var docHasPayload = SdForGhIocContainer.DocumentPayloadManager.HasDocumentPayload(doc);

                    if (gltfV1Output && !docHasPayload)
                    {
                        DocumentIdsUsingGltf1ByDefault.Add(doc.DocumentID);
                    }

                    // The metadata may change between document loads, so don't do either of
                    //  the above checks on re-load. Instead, trust the presence of the document id
                    //  to lock in V1
                }

                if (SdForGhIocContainer.DocumentPayloadManager.HasDocumentPayload(doc))
                {
                    SdForGhIocContainer.DocumentPayloadManager.GetDocumentPayload(doc, true);
                }
            }
            catch (Exception e)
            {
                RhinoUiUtils.DisplayError(e, "An exception happened in the event handler for GH_DocumentServer.DocumentAdded: ");
            }
        }

        private void Doc_ObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                UnregisterComponents(e.Document, e.Objects);
            }
            catch (Exception ex)
            {
                RhinoUiUtils.DisplayError(ex, "An exception happened in the event handler for GH_Document.ObjectsDeleted: ");
            }
        }

        private void Doc_ObjectsAdded(object sender, GH_DocObjectEventArgs e)
        {
            try
            {
                if (e == null)
                    return;

                RegisterComponents(e.Document, e.Objects);
            }
            catch (Exception ex)
            {
                RhinoUiUtils.DisplayError(ex, "An exception happened in the event handler for GH_Document.ObjectsAdded: ");
            }
        }

        private static Version VersionUseGltf2ByDefault = new Version(1, 13);
        private static Version VersionAddPayloadAndUseGltf2ByDefault = new Version(1, 17, 3);
        
        public void RegisterComponents(GH_Document doc, System.Collections.ObjectModel.ReadOnlyCollection<IGH_DocumentObject> docObjects)
        {
            foreach (IGH_DocumentObject obj in docObjects)
            {
                // gltf display components
                if (obj is SdEditorComponentBase)
                {
                    SdForGhIocContainer.SdEditorComponentRegistry.RegisterComponent(doc.DocumentID, obj as SdEditorComponentBase);
                }

                if (GhOutputStaticComponentIds.IsGltfV1DisplayComponent(obj))
                {
                    var docPayload = SdForGhIocContainer.DocumentPayloadManager.GetDocumentPayload(doc, true);

                    // Ensure the doc payload has a version to lock to new default
                    //  but skip if it's a logged doc without GLTF V1
                    //  The sample logged doc has V2 and no V1, and we don't want to destroy that,
                    //  by locking out V1
                    if(!DocumentIdsUsingGltf1ByDefault.Contains(doc.DocumentID)
                        && docPayload.VersionCreated >= VersionUseGltf2ByDefault
                        && docPayload.GltfVersion != DocumentPayloadGltfVersionEnum.Gltf2)
                    {
                        docPayload.SetGltfVersion(DocumentPayloadGltfVersionEnum.Gltf2);
                        SdForGhIocContainer.DocumentPayloadManager.SaveDocumentPayload(doc, docPayload);
                    }
                }

                if (GhOutputStaticComponentIds.IsGltfV2Component(obj))
                {
                    if (!SdForGhIocContainer.DocumentPayloadManager.HasDocumentPayload(doc))
                    {
                        var docPayload = SdForGhIocContainer.DocumentPayloadManager.GetDocumentPayload(doc, true);

                        // Ensure the doc payload has a version to lock to new default.
                        if (!DocumentIdsUsingGltf1ByDefault.Contains(doc.DocumentID)
                            && docPayload.VersionCreated >= VersionAddPayloadAndUseGltf2ByDefault
                            && docPayload.GltfVersion != DocumentPayloadGltfVersionEnum.Gltf2)
                        {
                            docPayload.SetGltfVersion(DocumentPayloadGltfVersionEnum.Gltf2);
                            SdForGhIocContainer.DocumentPayloadManager.SaveDocumentPayload(doc, docPayload);
                        }
                    }
                }
            }
        }

        public void UnregisterComponents(GH_Document doc, System.Collections.ObjectModel.ReadOnlyCollection<IGH_DocumentObject> docObjects)
        {
            foreach (IGH_DocumentObject obj in docObjects)
            {
                // gltf display components
                if (obj is SdEditorComponentBase)
                {
                    SdForGhIocContainer.SdEditorComponentRegistry.UnregisterComponent(doc.DocumentID, (obj as SdEditorComponentBase).InstanceGuid);
                }
            }
        }
    }
}
