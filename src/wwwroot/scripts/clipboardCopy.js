// Copies the given text to the clipboard (LinkDialog's "Copiar al portapeles" button).
export function copyToClipboard(text) {
    return navigator.clipboard.writeText(text);
}
