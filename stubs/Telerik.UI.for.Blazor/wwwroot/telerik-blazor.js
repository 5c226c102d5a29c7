// Stand-in for Telerik UI for Blazor (not served by any registry here): file download for the grid's Excel export, and tooltips.
window.telerikBlazor = {
    saveFile(fileName, base64) {
        const a = document.createElement('a');
        a.href = 'data:application/vnd.openxmlformats-officedocument.spreadsheetml.sheet;base64,' + base64;
        a.download = fileName;
        document.body.appendChild(a);
        a.click();
        a.remove();
    },
    tooltip(selector, element) {
        document.addEventListener('mouseover', e => {
            const target = e.target.closest?.(selector);
            element.hidden = !target;
            if (!target) return;
            const r = target.getBoundingClientRect();
            element.style.cssText = `position:fixed;left:${r.left}px;top:${r.bottom + 4}px;z-index:3000;background:#fff;border:1px solid #888;padding:.3em`;
        });
    }
};
