// The image gallery scrolls sideways with the mouse wheel.

export function listenToEvents(dotNetReference, galleryId) {
    const gallery = document.getElementById(galleryId);
    if (!gallery) {
        return;
    }

    gallery.addEventListener('wheel', event => {
        if (event.deltaY !== 0) {
            gallery.scrollLeft += event.deltaY;
            event.preventDefault();
        }
    }, { passive: false });
}
