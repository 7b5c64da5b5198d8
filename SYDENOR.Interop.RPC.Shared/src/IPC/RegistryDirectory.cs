/*
 * Keeps a per-user directory of running RPC instances in the registry under Software\Local JSON
 * RPC, with one subkey per type ID and, below it, one per instance ID. The Operate methods open or
 * create those keys, run a delegate on them and dispose them afterwards; Insert and Delete are
 * such delegates. Lookups go through a cache of InstanceInfo keyed by instance ID, which Insert
 * and Delete clear for the affected instance. RunningInstances deletes the registry entries of
 * instances that no longer run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.Win32;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    public static class RegistryDirectory
    {
        private const string LocalJSONRPC = "Local JSON RPC";
        private const string SoftwareKey = "Software";

        /// <summary>
        /// Keyed by instance ID alone, so the same instance ID under two type IDs shares one entry.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, InstanceInfo> InstanceInfoCache = new ConcurrentDictionary
             <Guid, InstanceInfo>();

        private static TOperateReturn Operate<TOperateReturn>(ref Guid typeID,
            Func<RegistryKey, TOperateReturn> typeOperation)
        {
            // CreateSubKey opens or creates, so even read-only operations leave the type key
            // behind. The keys are disposed when the delegate returns, so the delegate must not
            // keep them.
            using (RegistryKey rootDir = RootDirectory())
            using (RegistryKey typeKey = rootDir.ThrowIfNull().CreateSubKey(typeID.ToRegistryString()))
                return typeOperation(typeKey);
        }

        private static RegistryKey RootDirectory()
        {
            using (RegistryKey software = Registry.CurrentUser.OpenSubKey(SoftwareKey, true).ThrowIfNull())
                return software.CreateSubKey(LocalJSONRPC);
        }

        public static TOperateReturn Operate<TOperateReturn>(ref Guid typeID, ref Guid instanceID,
            Func<RegistryKey, RegistryKey, TOperateReturn> instanceOperation)
        {
            // Lambdas cannot capture ref parameters, hence the local copy.
            Guid capturedInstanceID = instanceID;
            return
                Operate(ref typeID,
                    typeKey => OperateImpl(typeKey, ref capturedInstanceID, instanceOperation));
        }

        private static TOperateReturn OperateImpl<TOperateReturn>(RegistryKey typeKey, ref Guid instanceID,
            Func<RegistryKey, RegistryKey, TOperateReturn> instanceOperation)
        {
            // Both keys reach the delegate so it can act on the instance key relative to its
            // parent, as Delete does.
            using (RegistryKey instanceKey = typeKey.CreateSubKey(instanceID.ToRegistryString()))
                return instanceOperation(typeKey, instanceKey);
        }

        public static IEnumerable<KeyValuePair<Guid, IList<Guid>>> RunningInstances()
        {
            IDictionary<Guid, IList<Guid>> typeComponents = null;
            using (RegistryKey rootDir = RootDirectory())
            {
                typeComponents = new Dictionary<Guid, IList<Guid>>(rootDir.SubKeyCount);
                // Subkey names that do not parse as Guids are skipped.
                foreach (string stringGuid in rootDir.GetSubKeyNames())
                {
                    Guid typeID;
                    if (Guid.TryParse(stringGuid, out typeID))
                        typeComponents.Add(typeID, RunningInstances(ref typeID));
                }
            }
            return typeComponents;
        }

        public static IList<Guid> RunningInstances(ref Guid typeID)
        {
            string[] subKeys = null;
            Operate(ref typeID, typeKey =>
            {
                subKeys = typeKey.GetSubKeyNames();
                return true;
            });

            var ret = new List<Guid>(subKeys.Length);
            if (subKeys != null)
            {
                foreach (string stringInstanceID in subKeys)
                {
                    try
                    {
                        Guid instanceID = Guid.Parse(stringInstanceID);
                        // Loads the instance info with check set, then keeps running instances and
                        // deletes the registry subtree of the others.
                        InstanceInfo info = RunningInstance(ref typeID, ref instanceID, true);
                        if (info.IsRunning())
                            ret.Add(instanceID);
                        else
                            Operate(ref typeID, ref instanceID, Delete);
                    }
                    catch (Exception exception)
                    {
                        // A failure for one instance, such as a subkey name that is not a Guid, is
                        // logged and the loop moves on.
                        exception.Log();
                    }
                }
            }
            return ret;
        }

        public static void Log(this Exception exception)
        {
            IPCDispatcher.RpcLogger.Log(typeof(RegistryDirectory), exception);
        }

        public static InstanceInfo RunningInstance(ref Guid calleeTypeID, ref Guid calleeInstanceID,
            bool check = false)
        {
            InstanceInfo ret;
            // A cached entry is returned without touching the registry.
            if (InstanceInfoCache.TryGetValue(calleeInstanceID, out ret))
            {
                if (check)
                    ret.IsRunning();
                return ret;
            }

            ret = Operate<InstanceInfo>(ref calleeTypeID, ref calleeInstanceID, (typeKey, instanceKey) =>
            {
                InstanceInfo info = new InstanceInfo(instanceKey);
                if (check)
                    info.IsRunning();
                return info;
            });

            // Cached after reading from the registry; a concurrently added entry for the same ID
            // is replaced.
            InstanceInfoCache.AddOrUpdate(calleeInstanceID, ret, (guid, info) => ret);

            return ret;
        }

        public static bool Insert(RegistryKey typeKey, RegistryKey instanceKey)
        {
            // Records this process's dispatcher window, HTTP port, and process and AppDomain IDs
            // under the instance key. It returns true only to fit the Operate delegate signature.
            new InstanceInfo
            {
                WindowHandle = IPCDispatcher.DispatcherWindowHandle,
                WindowName = IPCDispatcher.DispatcherWindowName,
                HttpPort = IPCDispatcher.DispatcherHttpPort,
                ProcessID = DispatcherHelper.CurrentProcessID,
                AppDomainID = AppDomain.CurrentDomain.Id,
                LanguageID = Code.Extension.ComputerLanguages.Language.CSharp
            }.Write(instanceKey);
            // Dropping the cache entry makes the next RunningInstance reread what was just
            // written.
            Forget(instanceKey);

            return true;
        }

        public static bool Delete(RegistryKey typeKey, RegistryKey instanceKey)
        {
            // Removes the whole instance subtree from its type key.
            typeKey.DeleteSubKeyTree(instanceKey.ShortName());
            Forget(instanceKey);
            return true;
        }

        /// <summary>Drops the cached <see cref="InstanceInfo" /> of a (de)registered instance</summary>
        private static void Forget(RegistryKey instanceKey)
        {
            InstanceInfo forgotten;
            // The key's short name must parse as a Guid, otherwise Guid.Parse throws
            // FormatException.
            InstanceInfoCache.TryRemove(Guid.Parse(instanceKey.ShortName()), out forgotten);
        }
    }
}
