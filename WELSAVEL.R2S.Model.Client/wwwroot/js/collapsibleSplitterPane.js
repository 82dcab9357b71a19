// Collapses a splitter pane to a narrow width and restores it.

// Sets the pane to the collapsed width and returns the width it had, to restore it later.
export function collapse(element, collapsedWidth) {
    const width = element.style.width || `${element.getBoundingClientRect().width}px`;
    element.style.width = collapsedWidth;
    return width;
}

export function expand(element, width) {
    element.style.width = width || '';
}
