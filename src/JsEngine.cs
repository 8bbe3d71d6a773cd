/*
 * Wraps one Duktape JavaScript heap behind P/Invoke so that C# can run script text and call script
 * functions. Init creates the heap and installs a print function that writes to the game log, a
 * console.log built on it, and a module search hook that asks requireProc for module source.
 * ExecuteString, CallGlobalFunction and CallObjectFunction each take a shared lock, push values
 * onto the Duktape value stack, run a protected call, and convert the result back to a C# value.
 * On the normal path they then reset the stack with Clean. Init must be called on the instance
 * from GetInstance before any of them, since the context pointer is zero until then.
 */
using AOT;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
public class JsEngine
{
    /// <summary>
    /// Native library name used by every DllImport below.
    /// </summary>
    private const string JSDll = "duktape";
    /// <summary>
    /// Duktape's protected calls (peval, pcall, pcall_prop) return 0 on success and 1 when the
    /// script threw, leaving the thrown value on the stack top in place of the result.
    /// </summary>
    private const int DUK_EXEC_SUCCESS = 0;
    private const int DUK_EXEC_ERROR = 1;
    /// <summary>
    /// Duktape turns a negative return from a C callback into a thrown script error;
    /// CRequireCallback uses this value.
    /// </summary>
    private const int DUK_RET_ERROR = -1;

    #region PlugInterface
    /// <summary>
    /// Required before any script calls require. If it is unset or throws, the require fails with a
    /// script Error, and a null return from it is handed to Duktape as null.
    /// </summary>
    public static Func<string, string> requireProc { get; set; }
    public static Func<byte[], string> decrypProc { get; set; }
    #endregion

    #region ApiWarpper
    [DllImport(JSDll)]
    private static extern int duk_version();

    [DllImport(JSDll)]
    private static extern IntPtr duk_create_default();

    [DllImport(JSDll)]
    private static extern void duk_destroy_heap(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_module_init(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_eval_string_(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string src);

    [DllImport(JSDll)]
    private static extern void duk_eval_string_noresult_(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string src);

    [DllImport(JSDll)]
    private static extern int duk_peval_string_(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string src);

    [DllImport(JSDll)]
    private static extern int duk_peval_string_noresult_(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string src);

    [DllImport(JSDll)]
    private static extern void duk_call(IntPtr ctx, int nargs);
    [DllImport(JSDll)]
    private static extern void duk_call_method(IntPtr ctx, int nargs);
    [DllImport(JSDll)]
    private static extern void duk_call_prop(IntPtr ctx, int obj_index, int nargs);
    [DllImport(JSDll)]
    private static extern int duk_pcall(IntPtr ctx, int nargs);
    [DllImport(JSDll)]
    private static extern int duk_pcall_method(IntPtr ctx, int nargs);
    [DllImport(JSDll)]
    private static extern int duk_pcall_prop(IntPtr ctx, int obj_index, int nargs);
    [DllImport(JSDll)]
    private static extern void duk_new(IntPtr ctx, int nargs);
    [DllImport(JSDll)]
    private static extern int duk_pnew(IntPtr ctx, int nargs);

    [DllImport(JSDll)]
    private static extern void duk_push_undefined(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_push_null(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_push_boolean(IntPtr ctx, bool val);
    [DllImport(JSDll)]
    private static extern void duk_push_true(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_false(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_push_number(IntPtr ctx, double val);
    [DllImport(JSDll)]
    private static extern void duk_push_nan(IntPtr ctx);

    [DllImport(JSDll)]
    private static extern void duk_push_int(IntPtr ctx, int val);

    [DllImport(JSDll)]
    private static extern void duk_push_uint(IntPtr ctx, uint val);

    [DllImport(JSDll)]
    private static extern IntPtr duk_push_string(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string str);
    [DllImport(JSDll)]
    private static extern IntPtr duk_push_lstring(IntPtr ctx, IntPtr str, uint len);

    [DllImport(JSDll)]
    private static extern void duk_push_this(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_current_function(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_current_thread(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_global_object(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_heap_stash(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_global_stash(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_push_thread_stash(IntPtr ctx, IntPtr target_ctx);

    [DllImport(JSDll)]
    private static extern int duk_push_object(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern int duk_push_array(IntPtr ctx);
    /// <summary>
    /// Signature of C functions Duktape calls back: they read their arguments from the value stack
    /// and return how many results they pushed, or a negative error code.
    /// </summary>
    private delegate int duktape_function(IntPtr ctx);
    /// <summary>
    /// The delegates live in static readonly fields so they stay reachable while the heap exists; a
    /// delegate passed to native code and then garbage-collected would leave Duktape calling a
    /// freed thunk.
    /// </summary>
    private static readonly duktape_function printCallback = CPrintCallback;
    private static readonly duktape_function requireCallback = CRequireCallback;
    [DllImport(JSDll)]
    private static extern int duk_push_c_function(IntPtr ctx, duktape_function func, int nargs);

    [DllImport(JSDll)]
    private static extern void duk_to_undefined(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_to_null(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_to_boolean(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern double duk_to_number(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern int duk_to_int(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern uint duk_to_uint(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_to_string(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_to_pointer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_to_object(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_to_primitive(IntPtr ctx, int index, int hint); // hint: DUK_HINT_NONE,_STRING,_NUMBER
    [DllImport(JSDll)]
    private static extern IntPtr duk_safe_to_lstring(IntPtr ctx, int index, out uint len);

    [DllImport(JSDll)]
    private static extern int duk_get_type(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_check_type(IntPtr ctx, int index, int type);
    [DllImport(JSDll)]
    private static extern uint duk_get_type_mask(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_check_type_mask(IntPtr ctx, int index, uint mask);

    [DllImport(JSDll)]
    private static extern bool duk_is_undefined(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_null(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_boolean(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_number(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_nan(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_string(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_object(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_buffer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_pointer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_lightfunc(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_array(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_function(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_c_function(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_ecmascript_function(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_bound_function(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_thread(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_dynamic_buffer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_fixed_buffer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_is_external_buffer(IntPtr ctx, int index);

    [DllImport(JSDll)]
    private static extern int duk_get_error_code(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern bool duk_get_boolean(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern double duk_get_number(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern int duk_get_int(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern uint duk_get_uint(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_get_string(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_get_pointer(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern duktape_function duk_get_c_function(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_get_context(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_get_heapptr(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern uint duk_get_length(IntPtr ctx, int index);

    [DllImport(JSDll)]
    private static extern bool duk_equals(IntPtr ctx, int index1, int index2);
    [DllImport(JSDll)]
    private static extern bool duk_strict_equals(IntPtr ctx, int index1, int index2);
    [DllImport(JSDll)]
    private static extern bool duk_instanceof(IntPtr ctx, int index1, int index2);

    [DllImport(JSDll)]
    private static extern IntPtr duk_base64_encode(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_base64_decode(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_hex_encode(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_hex_decode(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern IntPtr duk_json_encode(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_json_decode(IntPtr ctx, int index);

    [DllImport(JSDll)]
    private static extern bool duk_get_prop(IntPtr ctx, int obj_index);
    [DllImport(JSDll)]
    private static extern bool duk_get_prop_string(IntPtr ctx, int obj_index,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern bool duk_get_prop_index(IntPtr ctx, int obj_index, uint arr_index);
    [DllImport(JSDll)]
    private static extern bool duk_put_prop(IntPtr ctx, int obj_index);
    [DllImport(JSDll)]
    private static extern bool duk_put_prop_string(IntPtr ctx, int obj_index,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern bool duk_put_prop_index(IntPtr ctx, int obj_index, uint arr_index);
    [DllImport(JSDll)]
    private static extern bool duk_del_prop(IntPtr ctx, int obj_index);
    [DllImport(JSDll)]
    private static extern bool duk_del_prop_string(IntPtr ctx, int obj_index,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern bool duk_del_prop_index(IntPtr ctx, int obj_index, uint arr_index);
    [DllImport(JSDll)]
    private static extern bool duk_has_prop(IntPtr ctx, int obj_index);
    [DllImport(JSDll)]
    private static extern bool duk_has_prop_string(IntPtr ctx, int obj_index,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern bool duk_has_prop_index(IntPtr ctx, int obj_index, uint arr_index);
    [DllImport(JSDll)]
    private static extern void duk_def_prop(IntPtr ctx, int obj_index, uint flags);

    [DllImport(JSDll)]
    private static extern bool duk_get_global_string(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern bool duk_put_global_string(IntPtr ctx,
        [MarshalAs(UnmanagedType.LPStr)]string key);
    [DllImport(JSDll)]
    private static extern void duk_set_global_object(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern int duk_get_top(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_set_top(IntPtr ctx, int index);
    [DllImport(JSDll)]
    private static extern void duk_pop(IntPtr ctx);
    [DllImport(JSDll)]
    private static extern void duk_pop_n(IntPtr ctx, int index);
    #endregion

    /// <summary>
    /// Heap context from duk_create_default; it stays IntPtr.Zero until Init.
    /// </summary>
    IntPtr ctx;
    public static string SearchPath;
    public string FileSuffix;
    /// <summary>
    /// Static, so it serialises calls across every use of the class; the three public call methods
    /// take it.
    /// </summary>
    private static readonly object thisLock = new object();

    private JsEngine()
    {
    }

    private static JsEngine _instance;

    public static JsEngine GetInstance()
    {
        if (_instance == null)
        {
            _instance = new JsEngine();
        }
        return _instance;
    }

    private void InnerInit()
    {
        // The script runs with this bound to the global object. It names the global as window and
        // global and keeps print as original_print. When console is missing, it adds a
        // non-enumerable console whose log converts each argument with String and joins them with
        // single spaces before calling print, so console.log('a', 1, null) prints "a 1 null".
        string script = @"window = this.global = this; this.original_print = this.print;
            if (typeof this.console === 'undefined') {
                Object.defineProperty(this, 'console', {
                    value: {}, writable: true, enumerable: false, configurable: true,
                });

                var origPrint = print;
                Object.defineProperty(this.console, 'log', {
                    value: function () {
                        var strArgs = Array.prototype.map.call(arguments, function (v) { return String(v); });
                        origPrint(Array.prototype.join.call(strArgs, ' '));
                    },
                    writable: true, enumerable: false, configurable: true
                });
            }";

        // Runs without a protected call and discards the result.
        duk_eval_string_noresult_(ctx, script);
    }

    /// <summary>
    /// Reads bytes up to the first zero byte and decodes them as UTF-8; a null pointer and an empty
    /// string both give string.Empty. Text with an embedded zero byte ends at that byte.
    /// </summary>
    private static string PtrToStringUtf8(IntPtr ptr)
    {
        if (ptr == IntPtr.Zero)
        {
            return string.Empty;
        }
        int len = 0;
        while (Marshal.ReadByte(ptr, len) != 0) { len++; }
        if (len == 0)
        {
            return string.Empty;
        }
        byte[] array = new byte[len];
        Marshal.Copy(ptr, array, 0, len);
        return Encoding.UTF8.GetString(array);
    }

    /// <summary>
    /// Print is registered before InnerInit because the script copies print into origPrint and
    /// original_print. modSearch is set after duk_module_init so the hook is the value left on the
    /// Duktape object.
    /// </summary>
    public void Init(string fileSuffix)
    {
        FileSuffix = fileSuffix;
        Log.Debug("duktape - init: " + duk_version());

        // Create a heap
        // use default allocator, support debug and fatal callback
        ctx = duk_create_default();

        // Moudle search - "duk_module_duktape.c"
        duk_module_init(ctx); // init Duktape.modSearch

        // Init print function
        duk_push_c_function(ctx, printCallback, 1 /*nargs*/);
        duk_put_global_string(ctx, "print");

        // Init globals
        InnerInit();

        // Hook Duktape.modSearch
        duk_get_global_string(ctx, "Duktape"); // get global Duktape obj
        duk_push_c_function(ctx, requireCallback, 4 /*nargs(modId, require, exports, module)*/);
        // Stack at this point: the hook at -1 and the Duktape object at -2, which put_prop_string
        // targets while popping the hook; duk_pop then removes the Duktape object.
        duk_put_prop_string(ctx, -2, "modSearch"); // Duktape.modSearch = modSearch
        duk_pop(ctx);

        // Leaves the value stack empty before the first public call.
        Clean();
    }

    /// <summary>
    /// Methods called from native code must be static and carry this attribute so that AOT builds
    /// such as IL2CPP generate a native entry point for them.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(duktape_function))]
    private static int CPrintCallback(IntPtr ctx) // C function must be static
    {
        // Print was registered with one argument, so exactly one value sits at -1, padded or cut
        // by Duktape. duk_to_string coerces it in place, so print(5) logs 5, print() logs
        // undefined, and print('a', 'b') logs only a.
        IntPtr ptr = duk_to_string(ctx, -1);
        Log.Debug(PtrToStringUtf8(ptr));
        return 0;
    }

    [AOT.MonoPInvokeCallback(typeof(duktape_function))]
    private static int CRequireCallback(IntPtr ctx)
    {
        // modSearch is called with id, require, exports and module and was registered with 4
        // arguments, so the id is at -4.
        string _id = duk_to_cs_string(ctx, -4);
        Debug.Log("require:" + _id);

        string res;
        try
        {
            if (requireProc == null)
            {
                throw new Exception("Please set requireProc for JsEngine.");
            }

            res = requireProc(_id);
        }
        catch (Exception e)
        {
            // A managed exception must not unwind through Duktape's native frames: it is logged and
            // DUK_RET_ERROR makes Duktape throw an Error to the script that called require.
            Debug.LogError("require " + _id + " failed: " + e.Message);
            return DUK_RET_ERROR;
        }
        // Returning 1 hands the pushed value to Duktape as the result of modSearch; a string is
        // evaluated as the module's source.
        if (res != null)
        {
            duk_push_string(ctx, res);
        }
        else
        {
            duk_push_null(ctx);
        }
        return 1;
    }

    /// <summary>
    /// Returns the whole text of the file at fileRootPath joined with filePath, or logs and returns
    /// null when the file is missing.
    /// </summary>
    private string ReadFile(string fileRootPath, string filePath)
    {
        string fileFullPath = Path.Combine(fileRootPath, filePath);
        if (File.Exists(fileFullPath))
        {
            StreamReader reader = File.OpenText(fileFullPath);
            string content = reader.ReadToEnd();
            reader.Close();
            return content;
        }
        Log.Debug("文件不存在:" + fileFullPath);
        return null;
    }

    /// <summary>
    /// Drops every value on the Duktape stack, so leftovers from one call do not shift the stack
    /// indexes of the next.
    /// </summary>
    public void Clean()
    {
		duk_set_top(ctx, 0);
    }

    /// <summary>
    /// Builds a readable message from the Error at index without removing it: each property is
    /// pushed, converted and popped in turn, so the stack returns to its starting height. A value
    /// that is not an Error goes through the safe string conversion instead.
    /// </summary>
    private static string duk_to_error_string(IntPtr ctx, int index = -1)
    {
        string errStr = string.Empty;
        if (duk_is_error(ctx, index))
        {
            //Ecma script error object properties
            int lineNumber = 0;
            string fileName, name, message, stackTrace;

            duk_get_prop_string(ctx, index, "name");
            name = duk_safe_to_cs_string(ctx, -1);
            duk_pop(ctx);

            duk_get_prop_string(ctx, index, "message");
            message = duk_safe_to_cs_string(ctx, -1);
            duk_pop(ctx);

            duk_get_prop_string(ctx, index, "fileName");
            fileName = duk_safe_to_cs_string(ctx, -1);
            duk_pop(ctx);

            duk_get_prop_string(ctx, index, "lineNumber");
            // The value is coerced in place before the pop; a missing lineNumber is undefined and
            // becomes 0.
            lineNumber = duk_to_int(ctx, -1);
            duk_pop(ctx);

            duk_get_prop_string(ctx, index, "stack");
            stackTrace = duk_safe_to_cs_string(ctx, -1);
            duk_pop(ctx);

            errStr = string.Format(@"Error({0}): {1}
                File: {2}:{3}
                Stack: {4}
                ", name, message, fileName, lineNumber, stackTrace);

            string _toString = "toString";
            if (duk_has_prop_string(ctx, index, _toString))
            {
                duk_push_string(ctx, _toString);
                // Pushing the key shifts every negative index down by one, so the Error that was
                // at index is now at index - 1; this holds for negative indexes such as the
                // default -1. The call replaces the key with the result of toString or with the
                // error it threw.
                if (duk_pcall_prop(ctx, index - 1, 0) == DUK_EXEC_SUCCESS)
                {
                    string _toStringRes = duk_safe_to_cs_string(ctx, -1);
                    Log.Error("ErrorString:", _toStringRes);
                }
                else
                {
                    Log.Error("Call Error.toString() got error!");
                }
                // Removes that result or error, leaving the Error object where it was.
                duk_pop(ctx);
            }
        }
        else
        {
            // Converts the stack top, which is the value at index when index is the default -1.
            errStr = duk_safe_to_cs_string(ctx, -1);
        }
        return errStr;
    }

    /// <summary>
    /// ExecuteString
    /// </summary>
    /// <param name="src"></param>
    public void ExecuteString(string src)
    {
        lock (thisLock)
        {
            // On failure the thrown value is on top. It may be an Error or any other thrown value,
            // such as a string from throw 'x', hence the two branches below.
            int stat_code = duk_peval_string_(ctx, src);  // pcall
            if (stat_code == DUK_EXEC_ERROR)
            {
                if (duk_is_error(ctx, -1))
                {
                    Debug.LogError("ExecuteString got error: " + duk_to_error_string(ctx, -1));
                }
                else
                {
                    uint len;
                    string errStr = PtrToStringUtf8(duk_safe_to_lstring(ctx, -1, out len));
                    Debug.LogError("ExecuteString got error: " + errStr);
                }
            }
            // Clears either the result or the error, so nothing from this script stays on the
            // stack.
            Clean();
        }
    }

    /// <summary>
    /// 调用全局方法
    /// return { success, result}
    /// </summary>
    /// <param name="funcName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public object[] CallGlobalFunction(string funcName, ICollection<object> args)
    {
        lock (thisLock)
        {
            // A missing global is still pushed as undefined, and false is returned; the function
            // check also rejects a global that exists but is not callable.
            var success = duk_get_global_string(ctx, funcName);
            if (!success || !duk_is_function(ctx, -1))
            {
                Debug.LogWarning("Can't find global function: " + funcName);
                Clean();
                return new object[] { false, null };
            }
            if (args != null)
            {
                foreach (var arg in args)
                {
                    duk_push_cs_value(ctx, arg);
                }
            }
            // Only int, string, bool, float, double and null are converted. Any other type pushes
            // undefined, so args.Count matches the number of values actually on the stack.
            int stat_code = duk_pcall(ctx, args == null ? 0 : args.Count); // Call global function
            // A script error is logged and rethrown as a C# exception rather than returned as
            // false; the lock is released as the exception leaves the lock block.
            if (stat_code == DUK_EXEC_ERROR)
            {
                var errStr = string.Format("Error ({0}): {1}", funcName, duk_to_error_string(ctx, -1));
                Debug.LogError(errStr);
                throw new Exception(errStr);
            }
            // pcall replaced the function and its arguments with one return value, read here from
            // the top.
            var result = duk_to_cs_value(ctx, -1);
            Clean();
            return new object[] { true, result };
        }
    }

    /// <summary>
    /// Call function of the object at top of duk stack
    /// return  success
    /// </summary>
    /// <param name="funcName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    private bool CallStackTopFunction(string funcName, ICollection<object> args)
    {
        // An absolute index stays valid while the key and arguments are pushed above the object,
        // which -1 would not.
        var topIndex = duk_get_top(ctx) - 1;
        if (!duk_is_object(ctx, topIndex))
        {
            Log.Debug("Error: Stack top is not a object.");
            return false;
        }
        if (!duk_has_prop_string(ctx, topIndex, funcName))
        {
            Log.DebugFormat("Error: {0} not found in object of stack top.", funcName);
            return false;
        }
        // pcall_prop expects the key right below the arguments, so the stack becomes object, key,
        // then the arguments in order.
        duk_push_string(ctx, funcName);
        if (args != null)
        {
            foreach (var arg in args)
            {
                duk_push_cs_value(ctx, arg);
            }
        }
        // On return the key and arguments are replaced by one result, with the object still below
        // it.
        int stat_code = duk_pcall_prop(ctx, topIndex, args == null ? 0 : args.Count);
        if (stat_code == DUK_EXEC_ERROR)
        {
            var errStr = string.Format("Call object's function({0}) got error: {1}", funcName, duk_to_error_string(ctx, -1));
            Debug.LogError(errStr);
            throw new Exception(errStr);
        }
        return true;
    }

    /// <summary>
    /// 调用全局数据中的对象中函数
    /// return {success, result}
    /// </summary>
    /// <param name="objName"></param>
    /// <param name="funcName"></param>
    /// <param name="args"></param>
    /// <returns></returns>
    public object[] CallObjectFunction(string objName, string funcName, ICollection<object> args)
    {
        lock (thisLock)
        {
            // objName is evaluated as a script expression, so a dotted path such as game.ui leaves
            // that object on top. A failed evaluation, or an expression whose value is itself an
            // Error, counts as not found.
            var stat_code = duk_peval_string_(ctx, objName);
            if (stat_code == DUK_EXEC_ERROR || duk_is_error(ctx, -1))
            {
                Debug.LogFormat("Error: Object not found: {0}", objName);
                return new object[] { false, null };
            }
            object result = null;
            var success = CallStackTopFunction(funcName, args);
            // On success the function's result is at -1; when the object or property is missing,
            // nothing is read and the result is null.
            result = success ? duk_to_cs_value(ctx, -1) : null;
            Clean();
            return new object[] { success, result };
        }
    }

    /// <summary>
    /// Float and double both become JS numbers. Long, other numeric types and objects push
    /// undefined.
    /// </summary>
    private static void duk_push_cs_value(IntPtr ctx, object val)
    {
        if (val == null)
        {
            duk_push_null(ctx);
        }
        else if (val is int)
        {
            duk_push_int(ctx, (int)val);
        }
        else if (val is string)
        {
            duk_push_string(ctx, (string)val);
        }
        else if (val is bool)
        {
            duk_push_boolean(ctx, (bool)val);
        }
        else if (val is float || val is double)
        {
            duk_push_number(ctx, Convert.ToDouble(val));
        }
        else
        {
            duk_push_undefined(ctx);
        }
    }

    /// <summary>
    /// Every JS number comes back as a boxed double, so a script returning 3 gives 3.0, and casting
    /// the object straight to int throws InvalidCastException. Arrays and other objects come back
    /// as JSON text; undefined, null and other types give null.
    /// </summary>
    private static object duk_to_cs_value(IntPtr ctx, int index)
    {
        if (duk_is_number(ctx, index))
        {
            return duk_get_number(ctx, index);
        }
        else if (duk_is_boolean(ctx, index))
        {
            return duk_get_boolean(ctx, index);
        }
        else if (duk_is_string(ctx, index))
        {
            return duk_to_cs_string(ctx, index);
        }
        else
        {
            if (duk_is_array(ctx, index))
            {
                // duk_json_encode replaces the value in place with its JSON string and returns a
                // pointer to that string.
                return PtrToStringUtf8(duk_json_encode(ctx, index));
            }
            else if (duk_is_object(ctx, index))
            {
                return PtrToStringUtf8(duk_json_encode(ctx, index));
            }
        }
        return null;
    }

    /// <summary>
    /// duk_to_string coerces the value in place, so the stack slot holds a string afterwards.
    /// </summary>
    private static string duk_to_cs_string(IntPtr ctx, int index)
    {
        var pstr = duk_to_string(ctx, index);
        return PtrToStringUtf8(pstr);
    }

    /// <summary>
    /// The safe variant catches errors raised while converting, such as a throwing toString,
    /// instead of letting them propagate.
    /// </summary>
    private static string duk_safe_to_cs_string(IntPtr ctx, int index)
    {
        uint len;
        var pstr = duk_safe_to_lstring(ctx, index, out len);
        return PtrToStringUtf8(pstr);
    }

    /// <summary>
    /// An error code of 0 means the value is not an Error instance; any other code counts as an
    /// error.
    /// </summary>
    private static bool duk_is_error(IntPtr ctx, int index)
    {
        return duk_get_error_code(ctx, index) != 0;
    }
}
