// Stand-in for Telerik UI for Blazor: the few browser calls its components need.

// Tells the tooltip component when the pointer enters or leaves an element matching the selector.
export function tooltip(component, selector) {
    let current = null;
    const over = event => {
        const target = event.target.closest ? event.target.closest(selector) : null;
        if (!target || target === current) return;
        current = target;
        const box = target.getBoundingClientRect();
        component.invokeMethodAsync('Show', target.innerText, target.getAttribute('title') || '', { ...target.dataset }, box.left, box.bottom);
    };
    const out = event => {
        if (!current || current.contains(event.relatedTarget)) return;
        current = null;
        component.invokeMethodAsync('Hide');
    };
    document.addEventListener('mouseover', over);
    document.addEventListener('mouseout', out);
    return {
        dispose() {
            document.removeEventListener('mouseover', over);
            document.removeEventListener('mouseout', out);
        }
    };
}

// Opens the file dialog of an upload's file input.
export function click(element) {
    element.click();
}
