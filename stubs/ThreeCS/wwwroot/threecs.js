// Stand-in for the JS side of the ThreeCS / PNextThreeLoader three.js wrapper: plain objects that mirror
// the scene state kept in .NET (parent and children, position, quaternion, scale, layers, properties). Nothing is drawn.

export function create(type, uuid, args) {
    const item = {
        type, uuid, name: '', args: args ?? [], parent: null, children: [], visible: true, userData: {},
        position: { x: 0, y: 0, z: 0 }, quaternion: { x: 0, y: 0, z: 0, w: 1 }, scale: { x: 1, y: 1, z: 1 },
        layers: { mask: 1 }
    };
    if (type === 'Three') {
        Object.assign(item, { create, set, add, remove });
    }
    if (type === 'WebGlRenderer') {
        item.domElement = document.createElement('canvas');
    }
    return item;
}

export function set(target, property, value) {
    target[property] = value;
}

export function add(parent, ...children) {
    for (const child of children) {
        if (!child || child === parent) continue;
        if (child.parent) remove(child.parent, child);
        (parent.children ??= []).push(child);
        child.parent = parent;
    }
}

export function remove(parent, ...children) {
    for (const child of children) {
        const index = parent.children?.indexOf(child) ?? -1;
        if (index < 0) continue;
        parent.children.splice(index, 1);
        child.parent = null;
    }
}

export function dispose(target) {
    if (target.parent) remove(target.parent, target);
    target.cancel?.();
    target.domElement?.remove();
    target.disposed = true;
}

export function insertIntoContainer(renderer, containerId) {
    document.getElementById(containerId)?.appendChild(renderer.domElement);
}

export function setSize(renderer, width, height) {
    const canvas = renderer.domElement, ratio = renderer.pixelRatio ?? 1;
    canvas.width = Math.floor(width * ratio);
    canvas.height = Math.floor(height * ratio);
    canvas.style.width = `${width}px`;
    canvas.style.height = `${height}px`;
}

export function setClearColour(renderer, colour) {
    renderer.clearColour = colour;
    renderer.domElement.style.background = colour;
}

// Walks the scene as three.js does when it renders: objects the camera's layers see get their onBeforeRender called.
export function render(renderer, scene, camera) {
    const mask = camera?.layers?.mask ?? 1;
    const visit = item => {
        if (item.visible === false) return;
        if ((item.layers?.mask ?? 1) & mask) item.onBeforeRender?.(renderer, scene, camera);
        item.children?.forEach(visit);
    };
    if (scene) visit(scene);
}

// A rendered tile mesh reports its tile position to the viewer's interop object.
export function subscribeToOnBeforeRender(mesh, interop, subAssetIndex, level, faceNumber, xIndex, yIndex) {
    mesh.onBeforeRender = () => interop.addRenderedMesh?.({ subAssetIndex, level, faceNumber, xIndex, yIndex });
}

// Loads an image into a texture and tells .NET when it is there (TextureImageLoaded) or failed (TextureImageLoadFailed).
export function loadImage(texture, material, backgroundMesh, backgroundMaterial, url, callback) {
    texture.cancel?.();
    const image = new Image();
    texture.cancel = () => { image.onload = image.onerror = null; image.src = ''; texture.cancel = null; };
    image.onload = () => {
        texture.cancel = null;
        texture.image = image;
        if (material) material.map = texture;
        if (backgroundMesh && backgroundMaterial) backgroundMesh.material = backgroundMaterial;
        callback.invokeMethodAsync('TextureImageLoaded', url);
    };
    image.onerror = () => {
        texture.cancel = null;
        callback.invokeMethodAsync('TextureImageLoadFailed', url, `The image ${url} could not be loaded.`);
    };
    image.src = url;
}

// Fetches the data of an EXR image into a data texture; the same callbacks as loadImage.
export async function loadExr(texture, material, url, callback) {
    texture.cancel?.();
    const controller = new AbortController();
    texture.cancel = () => { controller.abort(); texture.cancel = null; };
    try {
        const response = await fetch(url, { signal: controller.signal });
        if (!response.ok) throw new Error(`${response.status} ${response.statusText}`);
        texture.data = await response.arrayBuffer();
        texture.cancel = null;
        if (material) material.map = texture;
        await callback.invokeMethodAsync('TextureImageLoaded', url);
    } catch (e) {
        if (controller.signal.aborted) return;
        texture.cancel = null;
        await callback.invokeMethodAsync('TextureImageLoadFailed', url, String(e?.message ?? e));
    }
}

// Reads a file as the point-cloud loader does: with its custom authorization header, if it has one.
export async function readFile(url, authorization) {
    const response = await fetch(url, { headers: authorization ? { Authorization: authorization } : {} });
    return response.ok ? new Uint8Array(await response.arrayBuffer()) : null;
}

export function cancelLoad(texture) {
    texture.cancel?.();
}

// Turns the shapes of an SVG document into outlines of points, sampled along each element by the browser.
export function svgShapes(svgText) {
    const doc = new DOMParser().parseFromString(svgText ?? '', 'image/svg+xml');
    const host = document.createElementNS('http://www.w3.org/2000/svg', 'svg');
    host.style.cssText = 'position:absolute;width:0;height:0;visibility:hidden';
    document.body.appendChild(host);
    try {
        return [...doc.querySelectorAll('path,polygon,polyline,rect,circle,ellipse,line')].map(source => {
            const element = host.appendChild(document.importNode(source, true));
            const length = element.getTotalLength();
            const count = Math.min(256, Math.max(8, Math.ceil(length)));
            const points = [];
            for (let i = 0; i < count; i++) {
                const point = element.getPointAtLength(length * i / count);
                points.push({ x: point.x, y: point.y });
            }
            return points;
        });
    } finally {
        host.remove();
    }
}

// Reads the node tree of a glTF model (a .gltf document, or the JSON chunk of a .glb) into plain objects under the scene,
// with new uuids, and describes them ({ uuid, name, type, items }). Other files (FBX) give no nodes.
export async function loadModelNodes(scene, url, accessToken) {
    const response = await fetch(url, { headers: accessToken ? { Authorization: `Bearer ${accessToken}` } : {} });
    const bytes = new Uint8Array(response.ok ? await response.arrayBuffer() : 0);
    const isGlb = new TextDecoder().decode(bytes.subarray(0, 4)) === 'glTF';
    const text = new TextDecoder().decode(isGlb ? bytes.subarray(20, 20 + new DataView(bytes.buffer).getUint32(12, true)) : bytes);
    let gltf;
    try { gltf = JSON.parse(text); } catch { return []; }
    const load = (parent, index) => {
        const node = gltf.nodes?.[index] ?? {};
        const item = create(node.mesh === undefined ? 'Object3D' : 'Mesh', crypto.randomUUID());
        item.name = node.name ?? '';
        const [x, y, z] = node.translation ?? [0, 0, 0];
        item.position = { x, y, z };
        add(parent, item);
        return { uuid: item.uuid, name: item.name, type: item.type, items: (node.children ?? []).map(child => load(item, child)) };
    };
    return (gltf.scenes?.[gltf.scene ?? 0]?.nodes ?? []).map(index => load(scene, index));
}
