/* Part of the browser engine stand-in (see WebBrowser.cs): the little of window and document that
   the map pages use. Elements keep their children; a script element with a src, once appended,
   is loaded by the engine. */
var window = this;
function __Element(tag, id) {
    this.tagName = tag.toUpperCase();
    this.id = id || '';
    this.style = {};
    this.childNodes = [];
}
__Element.prototype.appendChild = function (child) {
    this.childNodes.push(child);
    child.parentNode = this;
    if (child.tagName == 'SCRIPT' && child.src) {
        __loadScript(child);
    }
    return child;
};
__Element.prototype.removeChild = function (child) {
    for (var i = 0; i < this.childNodes.length; i++) {
        if (this.childNodes[i] === child) {
            this.childNodes.splice(i, 1);
        }
    }
    child.parentNode = null;
    return child;
};
__Element.prototype.setAttribute = function (name, value) { this[name] = String(value); };
__Element.prototype.getAttribute = function (name) { return this[name] === undefined ? null : this[name]; };
var document = {
    __byId: {},
    currentScript: null,
    head: new __Element('head'),
    body: new __Element('body'),
    createElement: function (tag) { return new __Element(tag); },
    getElementById: function (id) { return document.__byId[id] || null; },
    getElementsByTagName: function (tag) {
        tag = tag.toLowerCase();
        return tag == 'head' ? [document.head] : tag == 'body' ? [document.body] : [];
    }
};
function __addElement(tag, id) {
    document.__byId[id] = document.body.appendChild(new __Element(tag, id));
}
function __setCurrentScript(element) {
    document.currentScript = element;
}
