/*
 * Stand-in for the wrapper functions that the game's JsEngine imports from its native "duktape"
 * library besides Duktape's own API: Duktape's macros as functions, and a module loader (require
 * with Duktape.modSearch, as Duktape 1.x had it built in). Everything else comes from Debian's
 * libduktape, which this library is linked against; it is built as libduktape.so beside the game,
 * so that [DllImport("duktape")] finds both.
 */
#include <duktape.h>

int duk_version(void) {
    return (int) DUK_VERSION;
}

duk_context *duk_create_default(void) {
    return duk_create_heap_default();
}

void duk_eval_string_(duk_context *ctx, const char *src) {
    duk_eval_string(ctx, src);
}

void duk_eval_string_noresult_(duk_context *ctx, const char *src) {
    duk_eval_string_noresult(ctx, src);
}

int duk_peval_string_(duk_context *ctx, const char *src) {
    return (int) duk_peval_string(ctx, src);
}

int duk_peval_string_noresult_(duk_context *ctx, const char *src) {
    return (int) duk_peval_string_noresult(ctx, src);
}

/*
 * require(id): resolves id against the requiring module's id, returns a loaded module's exports,
 * else asks Duktape.modSearch(id, require, exports, module) for the module's source, runs it (when it
 * is a string) as function (require, exports, module) with this = exports, and returns module.exports.
 */
static const char *module_loader =
    "(function (global) {\n"
    "  var loaded = {};\n"
    "  Duktape.modLoaded = loaded;\n"
    "  function resolve(id, parentId) {\n"
    "    var parts = (id.charAt(0) === '.' ? parentId.split('/').slice(0, -1) : []).concat(id.split('/'));\n"
    "    var out = [];\n"
    "    for (var i = 0; i < parts.length; i++) {\n"
    "      if (parts[i] === '..') { if (out.length === 0) throw new TypeError('cannot resolve module id: ' + id); out.pop(); }\n"
    "      else if (parts[i] !== '.' && parts[i] !== '') out.push(parts[i]);\n"
    "    }\n"
    "    return out.join('/');\n"
    "  }\n"
    "  function makeRequire(parentId) {\n"
    "    var req = function (id) {\n"
    "      var resolved = resolve(String(id), parentId);\n"
    "      if (Object.prototype.hasOwnProperty.call(loaded, resolved)) return loaded[resolved].exports;\n"
    "      var exports = {};\n"
    "      var module = { id: resolved, exports: exports };\n"
    "      var fresh = makeRequire(resolved);\n"
    "      loaded[resolved] = module;\n"
    "      try {\n"
    "        var src = Duktape.modSearch(resolved, fresh, exports, module);\n"
    "        if (typeof src === 'string') new Function('require', 'exports', 'module', src).call(exports, fresh, exports, module);\n"
    "      } catch (e) { delete loaded[resolved]; throw e; }\n"
    "      return module.exports;\n"
    "    };\n"
    "    req.id = parentId;\n"
    "    return req;\n"
    "  }\n"
    "  global.require = makeRequire('');\n"
    "})(this);\n";

void duk_module_init(duk_context *ctx) {
    duk_eval_string_noresult(ctx, module_loader);
}
