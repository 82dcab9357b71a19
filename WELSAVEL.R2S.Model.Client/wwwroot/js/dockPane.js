// Resizing of a dock pane: the pane keeps the pointer while it is dragged and reports the size of its expander.

export function beginResize(element, pointerId) {
    element.setPointerCapture(pointerId);
}

export function stopResize(element, pointerId) {
    if (element.hasPointerCapture(pointerId)) {
        element.releasePointerCapture(pointerId);
    }
}

export function getSize(element) {
    const rect = element.getBoundingClientRect();
    return { width: rect.width, height: rect.height };
}
