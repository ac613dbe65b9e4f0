/* Part of the browser engine stand-in (see WebBrowser.cs): the little of window and document that
   the map pages use. Elements keep their children; a script element with a src, once appended,
   is loaded by the engine. */
var window = this;
function __Element(tag) {
    this.tagName = tag.toUpperCase();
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
var document = {
    currentScript: null,
    head: new __Element('head'),
    createElement: function (tag) { return new __Element(tag); },
    getElementsByTagName: function (tag) {
        return tag.toLowerCase() == 'head' ? [document.head] : [];
    }
};
function __setCurrentScript(element) {
    document.currentScript = element;
}
