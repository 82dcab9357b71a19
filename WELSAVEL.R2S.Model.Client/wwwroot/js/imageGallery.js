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

// The arrows scroll the images by a number of pixels (negative: to the left).
export function scrollBy(galleryId, pixels) {
    const gallery = document.getElementById(galleryId);
    if (gallery) {
        gallery.scrollBy({ left: pixels, behavior: 'smooth' });
    }
}
