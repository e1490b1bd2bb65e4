// Functions the shell and the plug-in UIs call through IJSRuntime.

// Names of the assemblies the runtime already has (the framework and the app): the plug-in
// dependency loader skips those. Read from the boot resource cache where the browser keeps one,
// else from the files the page has fetched from _framework/.
window.getAssembliesFromCacheStorage = async function () {
    const names = new Set();
    const add = url => {
        const file = decodeURIComponent(new URL(url, document.baseURI).pathname.split('/').pop());
        if (/\.(wasm|dll)$/.test(file) && !file.startsWith('dotnet.native')) names.add(file);
    };
    try {
        if (window.caches) {
            for (const key of await caches.keys()) {
                if (!key.startsWith('dotnet-resources')) continue;
                const cache = await caches.open(key);
                for (const req of await cache.keys()) add(req.url);
            }
        }
    } catch (e) { console.debug('cache storage not readable', e); }
    for (const entry of performance.getEntriesByType('resource')) {
        if (entry.name.includes('/_framework/')) add(entry.name);
    }
    return Array.from(names);
};

// Calls OnBeforeUnload on the .NET object; a non-null answer asks the browser to confirm leaving.
window.BeforeUnloadInterop = {
    handler: null,
    addEventListener: function (dotNetRef) {
        this.removeEventListener();
        this.handler = function (e) {
            const cancel = dotNetRef.invokeMethod('OnBeforeUnload', null);
            if (cancel) {
                e.preventDefault();
                e.returnValue = '';
                return '';
            }
        };
        window.addEventListener('beforeunload', this.handler);
    },
    removeEventListener: function () {
        if (this.handler) window.removeEventListener('beforeunload', this.handler);
        this.handler = null;
    }
};

// Pointer listeners on the document, one per id, calling back OnPointerMove / OnPointerUp; the
// pointer-down one listens on the element with that id.
function makePointerEvent(eventName, method, withCoords, onElement) {
    const handlers = {};
    return {
        Register: function (dotNetRef, id) {
            this.Remove(id);
            const target = onElement ? document.getElementById(id) : document;
            if (!target) return;
            const handler = e => withCoords
                ? dotNetRef.invokeMethodAsync(method, e.clientX, e.clientY)
                : dotNetRef.invokeMethodAsync(method);
            target.addEventListener(eventName, handler);
            handlers[id] = { target, handler };
        },
        Remove: function (id) {
            const h = handlers[id];
            if (h) h.target.removeEventListener(eventName, h.handler);
            delete handlers[id];
        }
    };
}
window.OnPointerMoveEvent = makePointerEvent('pointermove', 'OnPointerMove', true, false);
window.OnPointerUpEvent = makePointerEvent('pointerup', 'OnPointerUp', false, false);
window.RM_OnPointerDownEvent = makePointerEvent('pointerdown', 'OnPointerDown', false, true);

window.isMinimized = function () {
    return document.visibilityState === 'hidden';
};

// Loads the font the server names (served by SystemInfo) and makes it the page's font.
window.setSelectedFont = function (family, fileName, format, sizePt) {
    if (!family) return;
    let css = '';
    if (fileName) {
        const src = fileName.includes('/') ? fileName : 'assets/fonts/' + fileName;
        css += `@font-face { font-family: '${family}'; src: url('${src}')${format ? ` format('${format}')` : ''}; }\n`;
    }
    css += `body, .mud-typography { font-family: '${family}', sans-serif; }\n`;
    if (sizePt) css += `html { font-size: ${sizePt}pt; }\n`;
    let style = document.getElementById('selected-font');
    if (!style) {
        style = document.createElement('style');
        style.id = 'selected-font';
        document.head.appendChild(style);
    }
    style.textContent = css;
};

// Opens the report at url in a hidden frame and prints it.
window.printReport = function (url) {
    const frame = document.createElement('iframe');
    frame.style.display = 'none';
    frame.src = url;
    frame.onload = function () {
        frame.contentWindow.focus();
        frame.contentWindow.print();
        setTimeout(() => frame.remove(), 60000);
    };
    document.body.appendChild(frame);
};

// Saves a .NET stream through the hidden anchor with the given id (its download attribute names
// the file).
window.downloadFile = async function (anchorId, streamRef) {
    const buffer = await streamRef.arrayBuffer();
    const url = URL.createObjectURL(new Blob([buffer]));
    const anchor = document.getElementById(anchorId) || document.createElement('a');
    anchor.href = url;
    anchor.click();
    setTimeout(() => URL.revokeObjectURL(url), 10000);
};

window.getElementRect = function (element) {
    const r = element.getBoundingClientRect();
    return { x: r.x, y: r.y, width: r.width, height: r.height, top: r.top, right: r.right, bottom: r.bottom, left: r.left };
};

window.getDimensions = function () {
    return { width: window.innerWidth, height: window.innerHeight };
};

// Calls back InvokeBrowserResize(width, height) on every window resize.
window.resizeListener = function (dotNetRef) {
    window.addEventListener('resize', () => dotNetRef.invokeMethodAsync('InvokeBrowserResize', window.innerWidth, window.innerHeight));
};
